/*
 * Turns off the pitch collider once BallStatus reports Hit or HitBounced, so the hit ball no
 * longer collides with it; Enable turns it back on.
 */
using UnityEngine;

public class Pitch : MonoBehaviour {


    public MatchReferee referee;
    public BallStatus ballStatus;

    public void Disable()
    {
        GetComponent<Collider>().enabled = false;
    }
    public void Enable()
    {
        GetComponent<Collider>().enabled = true;
    }

    void Update()
    {
        if (ballStatus != null)
        {
            if (ballStatus.GetBallState() == BallStatus.BallState.Hit || ballStatus.GetBallState() == BallStatus.BallState.HitBounced)
            {
                Disable();
            }
        }
    }
}
