/*
 * Scales an object in from a start scale, its own scale times deltaFrom component by component,
 * after waitTime seconds. It then eases toward the original scale each frame by speed times
 * deltaTime.
 */
using UnityEngine;

public class ScaleFrom : MonoBehaviour
{
    public Vector3 deltaFrom = new Vector3(0f,0f,-50f);
    public float speed = 5.0f, waitTime;
    Vector3 targetScale;
    float waiting;

    void Start()
    {
        targetScale = transform.localScale;
        transform.localScale = Vector3.Scale(transform.localScale, deltaFrom);
        waiting = waitTime;
    }

    void Update()
    {
        if (waiting <= 0)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, targetScale, speed * Time.deltaTime);
        }
        else
        {
            waiting -= Time.deltaTime;
        }
    }
}
