/*
 * Reacts to the ball touching this surface and shows where the ball landed and where it will land.
 * A collision with the current ball spins a bowled ball, turns a hit into a bounced hit, and drops
 * a mark taken from a small recycled pool. Each frame, a landing-zone marker moves to the
 * predicted ground point and is sized by the ball's height.
 */
using UnityEngine;
using System.Collections.Generic;

public class LandSpots : MonoBehaviour
{
    public MatchReferee referee;
    public BallStatus ballStatus;
    public GameObject spotObject;
    public GameObject landingZone;
    public BallStatus.BallState state;
    public bool useState;
    public List<GameObject> poolShadows;
    public int maxNumberOfShadowMarks = 6;

    void OnCollisionEnter(Collision other)
    {
        if (referee != null && referee.currentBall.CompareTag(other.gameObject.tag) && ballStatus)
        {
            if (ballStatus.GetBallState() == BallStatus.BallState.Bowled)
            {
                other.gameObject.GetComponent<BallSpin>().Spin();
            }
            if (ballStatus.GetBallState() == BallStatus.BallState.Hit)
            {
                ballStatus.SetBallState(BallStatus.BallState.HitBounced);
            }

            // The Hit to HitBounced change happens before this test, so with state set to
            // HitBounced the first bounce after a hit gets a mark.
            if ((useState && ballStatus.GetBallState() == state) || !useState)
            {
                CreateSpot(other.transform.position);
            }
        }
    }

    void CreateSpot(Vector3 otherPos)
    {
        if (spotObject)
        {
            if (poolShadows == null)
                poolShadows = new List<GameObject>();

            // The pool grows to maxNumberOfShadowMarks + 1 instances (7 with the default 6). After
            // that, the oldest mark moves to the new spot instead of a new one being created.
            if (poolShadows.Count > maxNumberOfShadowMarks)
            {
                poolShadows.Add(poolShadows[0]);
                poolShadows.RemoveAt(0);
                poolShadows[poolShadows.Count - 1].transform.position = otherPos;
            }
            else
            {
                GameObject poolShadow = Instantiate(spotObject, otherPos, spotObject.transform.rotation) as GameObject;
                poolShadows.Add(poolShadow);
            }
        }
    }

    void Update()
    {
        if (landingZone)
        {
            // Skipped while the ball is at or below y -20.
            if (referee.currentBall.transform.position.y > -20)
            {
                landingZone.transform.position = PredictGroundHit(referee.currentBall.GetComponent<Rigidbody>(), transform);
                float height = transform.position.y - referee.currentBall.transform.position.y;
                // Scale eases toward 0.7 times the height difference on x and z at 2 times frame
                // time, and stays flat on y.
                landingZone.transform.localScale = Vector3.Lerp(landingZone.transform.localScale, new Vector3(height * 0.7f, 0f, height * 0.7f), 2f * Time.deltaTime);
            }
        }
    }

    Vector3 PredictGroundHit(Rigidbody body, Transform ground)
    {
        float verticalDistance = ground.position.y - (body.transform.position.y + body.gameObject.GetComponent<SphereCollider>().radius);
        float gravity = Physics.gravity.magnitude;
        float verticalVelocity = body.velocity.y;
        // Solves ground = y + radius + vy·t − g·t²/2 for its later root. With vy 0 and g 9.81,
        // that point 4.905 above the ground gives t = 1 s.
        float flightTime = (verticalVelocity / gravity) + Mathf.Sqrt(((verticalVelocity * verticalVelocity) / (gravity * gravity)) - ((2 * verticalDistance) / gravity));
        // Horizontal motion is taken as constant velocity over the flight time.
        float groundHitPointX = body.transform.position.x + body.velocity.x * flightTime;
        float groundHitPointZ = body.transform.position.z + body.velocity.z * flightTime;

        return new Vector3(groundHitPointX, ground.position.y + 0.1f, groundHitPointZ);
    }
}
