/*
 * Makes an object glide in from an offset to its placed position after an optional delay, easing
 * each frame.
 */
using UnityEngine;

public class MoveFrom : MonoBehaviour {

	public Vector3 deltaFrom = new Vector3(0,0,-50);
	public float speed = 5;
	private Vector3 targetPosition;

	public float waitTime;
	float waiting;




	void Awake()
	{
		// The target is read before the offset is applied, so the object ends where it was placed.
		targetPosition = transform.position;
		transform.position += deltaFrom;

        waiting = waitTime;
	}


	void Update()
	{
        if (waiting <= 0)
        {
            transform.position = Vector3.Lerp(transform.position, targetPosition, speed * Time.deltaTime);
        }
        else
        {
            waiting -= Time.deltaTime;
        }
	}
}
