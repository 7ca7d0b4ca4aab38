/*
 * Decides what happens when the ball enters this fielder's trigger collider. Contact while the
 * ball is live (Hit, HitBounced, Bowled or Byes) stops the ball and remembers its transform.
 * Update then waits until fieldingTime passes reactionTime and resolves a ground ball as fielded,
 * or a ball still in the Hit state as a catch or a dropped catch, reporting to the referee and to
 * the linked FielderRunTo. fieldingTime counts up whenever the ball is live, starting from the
 * last Reset, not only after contact.
 */
using UnityEngine;

/// <summary>
/// Script implements spherecollider within a fielder, so when the ball connects here, we send signals to 
/// fielderrunTo, Camera and the match referrees
/// </summary>
public class FielderStopBall : MonoBehaviour
{

    public Rigidbody ball;
    public Transform catchPosition;
    public BallStatus ballStatus;
    public MatchReferee referee;

    public FielderRunTo running;

    private Transform caughtBall;
    private float fieldingTime = 0;
    private bool didField = false;
    public float reactionTime = 0.7f;

    public void Reset()
    {
        didField = false;
        caughtBall = null;
        fieldingTime = 0;
    }

    void OnTriggerEnter(Collider other)
    {
        CheckIfIntersectBall(other);
    }
    void OnTriggerStay(Collider other)
    {
        // Checked on Stay too, so a ball that is already inside when it becomes live still counts.
        CheckIfIntersectBall(other);
    }

    private void CheckIfIntersectBall(Collider other)
    {
        if (other.CompareTag(ball.gameObject.tag))
        {
            // Check whether we hit the ball when it's flying around
            if (ballStatus.GetBallState() == BallStatus.BallState.Hit || ballStatus.GetBallState() == BallStatus.BallState.HitBounced
                || ballStatus.GetBallState() == BallStatus.BallState.Bowled || ballStatus.GetBallState() == BallStatus.BallState.Byes)
            {
                referee.camera.NewLook(running.transform);
                // Zeroes the velocity on every physics step that the ball stays inside while live.
                ball.velocity *= 0;

                caughtBall = other.transform;

                didField = true;

            }

        }
    }


    void Update()
    {
        if (didField && fieldingTime > reactionTime)
        {
            if (ballStatus.GetBallState() == BallStatus.BallState.HitBounced || ballStatus.GetBallState() == BallStatus.BallState.Bowled
                || ballStatus.GetBallState() == BallStatus.BallState.Byes)
            {
                // This is to stop cheating for super long sixes - otherwise you get e.g 1.1 second fielding time, which is unfairly slowish
                if(ball.transform.position.sqrMagnitude > 625)
                {
                    // 625 is 25 squared, so for a ball more than 25 units from the world origin
                    // the reported time is raised to at least 2.45 seconds. Fielding at 1.1
                    // seconds, 30 units out, reports 2.45.
                    fieldingTime = Mathf.Max(2.45f, fieldingTime);
                }      
                referee.camera.NewLook(running.transform);
                referee.BallFielded(fieldingTime, running.runSpeed);
                ballStatus.SetBallState(BallStatus.BallState.Dead);
                running.Disable();
                ball.GetComponent<BallSpin>().DisableSparks();
                ball.transform.Translate(Vector3.up * -10000);
            }
            else if (ballStatus.GetBallState() == BallStatus.BallState.Hit)
            {
                // About one catch in ten is dropped, and a drop adds 5 seconds to the reported
                // fielding time.
                if (Random.value < 0.1f)
                {
                    fieldingTime += 5;
                    referee.camera.NewLook(running.transform);
                    referee.BallFielded(fieldingTime, running.runSpeed);
                    ballStatus.SetBallState(BallStatus.BallState.Dead);
                    running.DropCatch(caughtBall.position);
                    referee.crowdNoise.Play();
                }
                else
                {
                    referee.camera.NewLook(running.transform);
                    running.CatchBall(caughtBall.position);
                    ballStatus.SetBallState(BallStatus.BallState.Dead);
                    // A clean catch records a caught wicket for this fielder's player and points
                    // the captain's gather target at the ball.
                    referee.WicketFall(WicketType.Caught, running.myCricketer);
                    referee.fielderCaptain.SetGatherPoint(caughtBall);
                    ball.GetComponent<BallSpin>().DisableSparks();
                    ball.transform.Translate(Vector3.up * -10000);
                }
            }
            // This cleanup runs whatever state was found, including one that matches neither
            // branch, so the ball is still moved to catchPosition and hidden.
            caughtBall.position = catchPosition.position;

            foreach (MeshRenderer r in caughtBall.GetComponentsInChildren<MeshRenderer>())
            {
                r.enabled = false;
            }
            caughtBall = null;
            didField = false;
            fieldingTime = 0;
        }
        else if (ballStatus.GetBallState() == BallStatus.BallState.Hit || ballStatus.GetBallState() == BallStatus.BallState.HitBounced ||
            ballStatus.GetBallState() == BallStatus.BallState.Bowled || ballStatus.GetBallState() == BallStatus.BallState.Byes)
        {
            // Runs only when the resolve branch above is not taken.
            fieldingTime += Time.deltaTime;
        }
    }
}
