/*
 * Any collision with a Ball-tagged object makes the referee move on.
 */
using UnityEngine;

public class StopBall : MonoBehaviour {

	public MatchReferee referee;

	void OnCollisionEnter (Collision other) {
		if (other.gameObject.CompareTag ("Ball")) {
			referee.GoToNextBall ();
		}
	}
}
