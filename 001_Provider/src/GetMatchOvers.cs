using UnityEngine;

/// <summary>
/// Writes the match overs once a match exists, then stops.
/// </summary>
public class GetMatchOvers : MonoBehaviour {

    public TextMesh txt;

	// Update is called once per frame
	void Update () {
	
        if(MatchData.match != null)
        {
            txt.text = MatchData.match.overs + " OVERS";
            this.enabled = false;
        }
	}
}
