/*
 * Drives a ball through one delivery: each physics step before the bounce rotates it by spin and
 * drifts it sideways by swing, then Spin applies a single bounce impulse, and Reset readies it for
 * the next one.
 */
using UnityEngine;

public class BallSpin : MonoBehaviour {

	public float spin;
	public bool hasBounced;
	public float swing;
	public TrailRenderer trail;

	// Use this for initialization
	public void Reset(float newSpin, float newSwing) {
		spin = newSpin;
		swing = newSwing;
		hasBounced = false;
		// Zeroing the trail time clears the trail left by the previous delivery.
		trail.time = 0;
	}
	
	void FixedUpdate () {
		if(!hasBounced){
			transform.Rotate(transform.forward * -spin * 2);
			GetComponent<Rigidbody>().AddForce(Vector3.right * swing, ForceMode.Acceleration);
		} else {
			if(transform.position.y < -0.4f){
				// A nearly stopped ball below -0.4 (speed under about 0.14) is lifted 0.25 and
				// kicked forward, so it does not settle there.
				if(GetComponent<Rigidbody>().velocity.sqrMagnitude < 0.02f){
					transform.Translate(Vector3.up * 0.25f, Space.World);
					GetComponent<Rigidbody>().AddForce(new Vector3(0f, 0f, 150f), ForceMode.Impulse);
				}
			}
		}
	}

	public void Spin() {
		if(!hasBounced){
			// The guard lets this impulse fire once per Reset, and spin also becomes its sideways
			// component.
			GetComponent<Rigidbody>().AddForce(new Vector3(spin, 0, 150), ForceMode.Impulse);
			hasBounced = true;
		}
	}

	public void Sparks(float trailTime, Material mat){
		trail.enabled = true;
		trail.time = trailTime;
		trail.sharedMaterial = mat;
	}

	public void Sparks(float trailTime = 0.5f){
		trail.enabled = true;
		trail.time = trailTime;
	}

	public void DisableSparks(){
		trail.enabled = false;
	}
}
