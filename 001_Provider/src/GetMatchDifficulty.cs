using UnityEngine;

/// <summary>
/// Shows the difficulty enum name once a match exists, then stops.
/// </summary>
public class GetMatchDifficulty : MonoBehaviour {

	public TextMesh txt;

	// Update is called once per frame
	void Update () {
	
		if(MatchData.match != null)
		{
			txt.text = MatchData.match.difficulty + "";
			this.enabled = false;
		}
	}
}
