using UnityEngine;

// The batter at the crease: Reset puts it back where the scene placed it, ready for the next ball.
public class BatterMove : MonoBehaviour
{
	private Vector3 startPosition;
	private Quaternion startRotation;

	void Awake()
	{
		startPosition = transform.localPosition;
		startRotation = transform.localRotation;
	}

	public void Reset()
	{
		transform.localPosition = startPosition;
		transform.localRotation = startRotation;
	}
}
