using UnityEngine;

public class CameraShake : MonoBehaviour {


	private bool Shaking;
	private float ShakeMaxIntensity;
	private float ShakeMaxDecay;
	private Vector3 ShakeOffset;
	public float ShakeDecay = 0.02f;
	public float ShakeIntensity = 0.3f;
	public float ShakeEffectDistance = 3000f;

	void Awake(){
		ShakeMaxIntensity = ShakeIntensity;
		ShakeMaxDecay = ShakeDecay;
		ShakeIntensity = 0;
	}

	void Update()
	{
		if(ShakeIntensity > 0){
			// ShakeDecay is used as the jitter size, while ShakeIntensity acts as the remaining
			// duration in seconds. Each frame's offset replaces the last, and the end takes it back.
			transform.position -= ShakeOffset;
			ShakeOffset = Random.insideUnitSphere * ShakeDecay;
			transform.position += ShakeOffset;
			ShakeIntensity -= Time.deltaTime;
		}else if(Shaking){
			transform.position -= ShakeOffset;
			ShakeOffset = Vector3.zero;
			ShakeDecay = ShakeMaxDecay;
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
			// The decay is added for this shake; the end of the shake restores the inspector's.
			ShakeDecay += decay;
			Shaking = true;
		}
	}

}
