/*
 * Each frame puts the shadow under the ball on x and z while keeping its own height.
 */
using UnityEngine;

public class BallShadowFollow : MonoBehaviour {

    public Transform ball;

    void Update()
    {
        transform.position = new Vector3(ball.transform.position.x, transform.position.y, ball.transform.position.z);
    }
}
