/*
 * Holds a ball's delivery stage as an enum, which Start sets to PreBowling and SetBallState or the
 * public field can change.
 */
using UnityEngine;

public class BallStatus : MonoBehaviour {

	public enum BallState {
		PreBowling = 0,
		Bowling = 1,
		Bowled = 2,
		Hit = 3,
		HitBounced = 4,
		Byes = 5,
		Dead = 6
	}
	public BallState state;
	
	// Use this for initialization
	void Start () {
		state = BallState.PreBowling;
	}

	public void SetBallState(BallState newState) {
		state = newState;
	}

	public BallState GetBallState() {
		return state;
	}
}
