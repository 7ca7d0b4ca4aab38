using UnityEngine;

/// <summary>
/// This script checks to see if a boundary has been hit on a match, and scores runs if so
/// 
/// </summary>

public class BoundaryHit : MonoBehaviour {

    public MatchReferee referee;
    public BallStatus ballStatus;
	public AudioSource crowdNoise;
	public bool checkTriggerExitToo = false;
    void OnCollisionEnter(Collision other)
    {
        // Compares tags only, so any object with the ball's tag counts.
        if (referee.currentBall.CompareTag(other.gameObject.tag))
        {
            HitBoundary();
        }
    }

    void HitBoundary()
    {
        if(ballStatus) {
			Debug.Log("BOUNDARY HIT!" + ballStatus.GetBallState());
            // Only a hit ball scores 6; a bowled ball over the line goes to the second branch and
            // scores 4 byes.
            if (ballStatus.GetBallState() == BallStatus.BallState.Hit) {
                // Setting Dead first keeps any later contact from scoring this ball again.
                ballStatus.SetBallState(BallStatus.BallState.Dead);
                referee.RunsScored(6);
                if(crowdNoise && !SettingsOptions.IsSettingActive("MuteSFX")) { crowdNoise.Play(); }
            }
            else if(ballStatus.GetBallState() == BallStatus.BallState.HitBounced || ballStatus.GetBallState() == BallStatus.BallState.Bowled) {
				if (ballStatus.GetBallState() == BallStatus.BallState.Bowled) {
					// Byes marks these runs as not off the bat.
					ballStatus.SetBallState(BallStatus.BallState.Byes);
				} else {
					ballStatus.SetBallState(BallStatus.BallState.Dead);
				}
                referee.RunsScored(4);
				if(crowdNoise && !SettingsOptions.IsSettingActive("MuteSFX")) { crowdNoise.Play(); }
            }
            else
            {
                // Any other state just kills the ball without adding runs.
                ballStatus.SetBallState(BallStatus.BallState.Dead);
            }
        }
    }

	/// <summary>
	/// A trigger boundary only scores when checkTriggerExitToo is on, and then as the ball leaves
	/// it.
	/// </summary>
	void OnTriggerExit(Collider other) {
        if(checkTriggerExitToo && referee.currentBall.CompareTag(other.gameObject.tag)) {
			HitBoundary();
		}
	}
}
