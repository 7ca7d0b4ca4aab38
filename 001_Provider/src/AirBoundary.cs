/*
 * Awards boundary runs when the current ball leaves this trigger volume. It picks six or four from
 * the ball's state and plays crowd noise unless sound effects are muted.
 */
using UnityEngine;

public class AirBoundary : MonoBehaviour {

    public MatchReferee referee;
    public BallStatus ballStatus;
    public AudioSource crowdNoise;

    void OnTriggerExit(Collider other)
    {
        // Matches by tag against referee.currentBall, so any collider carrying the ball's tag
        // counts.
        if (referee.currentBall.CompareTag(other.gameObject.tag))
        {
            if (ballStatus)
            {
                Debug.Log("BOUNDARY HIT!"+ballStatus.GetBallState()   );
                // A ball still in the Hit state has not bounced, so it scores six.
                if (ballStatus.GetBallState() == BallStatus.BallState.Hit)
                {
                    // The state changes before scoring, so a later exit of the same ball no longer
                    // matches Hit, HitBounced or Bowled and cannot score twice.
                    ballStatus.SetBallState(BallStatus.BallState.Dead);
                    referee.RunsScored(6);
                    if (crowdNoise && !SettingsOptions.IsSettingActive("MuteSFX"))
                    {
                        crowdNoise.Play();
                    }
                }
                else if (ballStatus.GetBallState() == BallStatus.BallState.HitBounced || ballStatus.GetBallState() == BallStatus.BallState.Bowled)
                {
                    if (ballStatus.GetBallState() == BallStatus.BallState.Bowled)
                    {
                        // An unhit bowled ball becomes Byes rather than Dead.
                        ballStatus.SetBallState(BallStatus.BallState.Byes);
                    }
                    else
                    {
                        ballStatus.SetBallState(BallStatus.BallState.Dead);
                    }
                    // A ball that bounced before leaving the ground, or was not hit, scores four.
                    referee.RunsScored(4);
                    if (crowdNoise && !SettingsOptions.IsSettingActive("MuteSFX"))
                    {
                        crowdNoise.Play();
                    }

                }
            }
        }
    }
}
