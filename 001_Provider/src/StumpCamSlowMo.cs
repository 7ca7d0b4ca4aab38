/*
 * Shows slowMoCamera for slowMoTime seconds after an object with the ball's tag enters this
 * trigger. Update counts the time down and then turns the camera off.
 */
using UnityEngine;

public class StumpCamSlowMo : MonoBehaviour {

	public Rigidbody ball;
	public TimeEvolutionManager timer;
	public Camera slowMoCamera;
	public float slowMoTime = 1f;
	float slowMoTimeLeft = 1f;

	public void Reset () {
		slowMoCamera.gameObject.SetActive (false);
		timer.SetDeltaSpeed (1.0f);
		slowMoTimeLeft = -1f;
	}

	void OnTriggerEnter (Collider other) {
		if (other.CompareTag (ball.gameObject.tag)) {
			slowMoCamera.gameObject.SetActive (true);
			slowMoTimeLeft = slowMoTime;
		}
	}

	/// <summary>
	/// Once the time left is zero or below, every frame hides the camera and sets the delta speed
	/// back to 1.
	/// </summary>
	void Update () {
		if (slowMoTimeLeft > 0f)
			slowMoTimeLeft -= Time.deltaTime;
		else {
			slowMoCamera.gameObject.SetActive (false);
			timer.SetDeltaSpeed (1.0f);
		}
	}
}
