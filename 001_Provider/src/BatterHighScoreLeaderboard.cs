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
		
	}
}
