using UnityEngine;

public class StopFielderBoundary : MonoBehaviour
{
	/// <summary>
	/// Leaving the boundary trigger stops the fielder's running, so a diving fielder settles.
	/// </summary>
	void OnTriggerExit (Collider other)
	{
		//When player goes out the boundary, by marking himself as not just dived,
		//He will be stable.
		if (other.gameObject.GetComponent <FielderStopBall> ())
		{
			Debug.Log ("FIELDER HIT BOUNDARY " + other.gameObject.name);
			other.gameObject.GetComponent <FielderStopBall> ().running.Disable ();
		}
	}
}
