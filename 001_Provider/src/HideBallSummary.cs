/*
 * Lets a tap on this object skip the wait between balls. While the ball is dead and the mouse
 * button is held, a ray from the HUD camera that hits this transform starts the next ball at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideBallSummary : MonoBehaviour
{
    public Camera cameraHUD;
    public MatchReferee referee;
    public SummaryBar summary;

    void Update()
    {
        if (referee.ballStatus.GetBallState() == BallStatus.BallState.Dead)
        {
            if (Input.GetMouseButton(0))
            {
                Ray ray = cameraHUD.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit) && hit.transform.Equals(transform))
                {
                    referee.CountdownNextBall(0f);
                }
            }
        }
    }
}
