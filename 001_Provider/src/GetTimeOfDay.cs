/*
 * Rewrites the match clock text every frame while MatchData.match exists.
 */
using UnityEngine;

public class GetTimeOfDay : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        if (MatchData.match != null)
            GetComponent<UnityEngine.UI.Text>().text = GetTimeString(MatchData.match);
	}

	public static string GetTimeString(Match m)
	{
        // The total is truncated to an int and formatted as digit pairs around a colon, so 930
        // shows "09:30".
        return ((int)(m.dayStartTime + m.timeOfDay * m.dayLength)).ToString("00:00");
	}
}
