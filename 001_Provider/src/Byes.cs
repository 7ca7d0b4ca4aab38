/*
 * Marks a delivery as byes when the ball enters this trigger, unless it has already been hit or
 * has been hit and bounced.
 */
using UnityEngine;

public class Byes : MonoBehaviour {

	public Rigidbody ball;
	public BallStatus ballStatus;

	private void OnTriggerEnter(Collider other){
		if (other.CompareTag (ball.gameObject.tag)) {
			if(ballStatus.GetBallState() != BallStatus.BallState.Hit && ballStatus.GetBallState() != BallStatus.BallState.HitBounced)
				ballStatus.SetBallState (BallStatus.BallState.Byes);
		}
	}

}
