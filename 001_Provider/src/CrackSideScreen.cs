/*
 * Reacts when an object with the same tag as the referee's current ball hits this screen. The
 * screen switches to the cracked material, a one-off achievement is tried, and XP is queued for
 * the match. The ball is then taken out of play: a bowled ball becomes Byes, and a hit ball,
 * bounced or not, becomes Dead.
 */
using UnityEngine;

public class CrackSideScreen : MonoBehaviour
{
    public MatchReferee referee;

    public BallStatus ballStatus;

    public Material[] normalAndCrackedMaterial;

    void OnCollisionEnter(Collision other)
    {
        // The check is by tag, so any object carrying the same tag as the current ball triggers
        // it.
        if (referee.currentBall.CompareTag(other.gameObject.tag))
        {
            // Index 1 of normalAndCrackedMaterial is the cracked look; the array needs at least
            // two entries.
            GetComponent<MeshRenderer>().sharedMaterial = normalAndCrackedMaterial[1];

            // The callback sets the flag whether or not the unlock succeeded. It adds 50 XP (last
            // argument 5) on success, or 2 XP (last argument 0) otherwise.
            PlayerData.SetAchievement(!PlayerData.ach.hasCrackedScreen, GPGStr.ach_hasCrackedScreen, 100,
                success =>
                {
                    PlayerData.ach.hasCrackedScreen = true;

                    if (success)
                    {
                        MatchData.match.accumulatedXP.Add(new XPAccumulate(50, "Cracked the Screen", referee.matchUniqueId, 5));
                    }
                    else
                    {
                        MatchData.match.accumulatedXP.Add(new XPAccumulate(2, "Cracked the Screen", referee.matchUniqueId, 0));
                    }
                });


            //INVALIDATING BALL ONCE IT HITS THE SCREEN
            //BOWLED BALLS ARE SET TO BYES
            //HIT BALLS, BOUNCED OR NOT, ARE SET DEAD

            if (ballStatus)
            {
                // The combined effect: Bowled becomes Byes, Hit and HitBounced become Dead, and
                // every other state is left unchanged. Bowled is always caught by this first
                // branch.
                if (ballStatus.GetBallState() == BallStatus.BallState.Hit || ballStatus.GetBallState() == BallStatus.BallState.Bowled)
                {
                    if (ballStatus.GetBallState() == BallStatus.BallState.Bowled)
                    {
                        ballStatus.SetBallState(BallStatus.BallState.Byes);
                    }
                    else
                    {
                        ballStatus.SetBallState(BallStatus.BallState.Dead);
                    }
                }
                else if (ballStatus.GetBallState() == BallStatus.BallState.HitBounced || ballStatus.GetBallState() == BallStatus.BallState.Bowled)
                {
                    if (ballStatus.GetBallState() == BallStatus.BallState.Bowled)
                    {
                        ballStatus.SetBallState(BallStatus.BallState.Byes);
                    }
                    else
                    {
                        ballStatus.SetBallState(BallStatus.BallState.Dead);
                    }
                }
            }
        }
    }
}
