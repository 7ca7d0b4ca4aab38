using UnityEngine;

public class CameraShake : MonoBehaviour {


	private bool Shaking;
	private float ShakeMaxIntensity;
	public float ShakeDecay = 0.02f;
	public float ShakeIntensity = 0.3f;
	public float ShakeEffectDistance = 3000f;

	void Awake(){
		ShakeMaxIntensity = ShakeIntensity;
	}

	void Update()
	{
		if(ShakeIntensity > 0){
			// ShakeDecay is used as the jitter size, while ShakeIntensity acts as the remaining
			// duration in seconds.
			transform.position += Random.insideUnitSphere * ShakeDecay;
			ShakeIntensity -= Time.deltaTime;
		}else if(Shaking){
			Shaking=false;
		}
	}

	public void DoShake(Transform origin){
		Debug.Log (Vector3.Distance (origin.position, transform.position) + " distance from shake, "+origin.position+" vs "+transform.position);
		if (Vector3.Distance(origin.position, transform.position) < ShakeEffectDistance) {
			// Repeated shakes add up, so the shake lasts longer rather than getting stronger.
			ShakeIntensity += ShakeMaxIntensity;
			Shaking = true;
		}
	}

	public void DoShake(Transform origin, float decay, float intensity){
		Debug.Log (Vector3.Distance (origin.position, transform.position) + " distance from shake, "+origin.position+" vs "+transform.position);
		if (Vector3.Distance(origin.position, transform.position) < ShakeEffectDistance) {
			ShakeIntensity += intensity;
			// The decay is added and never restored, so each call here permanently enlarges later
			// shakes.
			ShakeDecay += decay;
			Shaking = true;
		}
	}

}
