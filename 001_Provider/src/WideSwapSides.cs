using UnityEngine;

// Holds the wide markers for right- and left-arm bowlers; its trigger colliders are the markers
// (child colliders of this object's kinematic Rigidbody), so only the active side can be touched.
public class WideSwapSides : MonoBehaviour
{
	public MatchReferee referee;
	public GameObject[] rightArmWides;
	public GameObject[] leftArmWides;

	public void SwapWides(bool bowlerRightHanded)
	{
		foreach (GameObject g in rightArmWides)
			g.SetActive(bowlerRightHanded);
		foreach (GameObject g in leftArmWides)
			g.SetActive(!bowlerRightHanded);
	}

	void OnTriggerEnter(Collider other)
	{
		// A delivery the batter has not touched.
		BallStatus.BallState state = referee.ballStatus.GetBallState();
		if (referee.currentBall.CompareTag(other.gameObject.tag) && (state == BallStatus.BallState.Bowled || state == BallStatus.BallState.Byes))
			referee.WideBall();
	}
}
