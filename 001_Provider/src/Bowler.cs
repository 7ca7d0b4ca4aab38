using UnityEngine;

[System.Serializable]
public class Bowler : CricketPlayer {

	public int ballsBowled;			// Balls bowled in the current over – resetting at end of over
	public int wickets;				// Wickets taken in the match – maintaining between overs

	public int runs;

	public int wides;
	public int maidens;

	public Bowler(){}

	public Bowler(TeamInfo t, Cricketer c) {
		myTeam = t;
		myCricketer = c;

		ballsBowled = 0;
		wickets = 0;
		runs = 0;

		maidens = 0;
		wides = 0;

	}

	/// <summary>
	/// Ends the ball, determines whether a wide was sent, if so we shouldn't advance the bowler's out of the over
	/// </summary>
	/// <param name="lastBallWide">If set to <c>true</c> last ball wide.</param>
	public void EndBall(bool lastBallWide){
		// Wides add no legal ball, so the over is not advanced.
		if (!lastBallWide)
			ballsBowled++;
	}

	internal string PrintStats ()
	{
		// Figures are written as wickets-runs, for example "2-34".
		return wickets + "-" + runs;
	}
}
