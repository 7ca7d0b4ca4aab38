using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

/// <summary>
/// This script controls the leaderboard in the post match rewards
/// 
/// </summary>

public class BatterHighScoreLeaderboard : MonoBehaviour
{
	//Leaderboard top 5
	public BatterScoreCircle leader;
	/// <summary>
	/// Holds the leaderboard circles after the leader.
	/// </summary>
	public BatterScoreCircle[] top5; //Needs 5
	


	void Awake()
	{
		// The top scores of the batter high-score board: the first is the leader, the next five follow.
		PlayGamesPlatform.Instance.LoadScores(GPGStr.leaderboard_CWC_HighestBatterScore, LeaderboardStart.TopScores, 1 + top5.Length,
			LeaderboardCollection.Public, LeaderboardTimeSpan.AllTime, (LeaderboardScoreData data) =>
		{
			for (int i = 0; i < data.Scores.Length; i++)
			{
				if (i == 0)
					leader.Set(data.Scores[i]);
				else
					top5[i - 1].Set(data.Scores[i]);
			}
		});
	}
}
