/*
 * Records each stump's starting position, rotation and scale in Awake, and Reset puts them back.
 * Explode wakes the stumps and pushes them away from the ball.
 */
using UnityEngine;
using System.Collections.Generic;

public class StumpsReset : MonoBehaviour
{
	public Rigidbody[] stumps;

	List<Vector3> positions = new List<Vector3> ();
	List<Quaternion> rotations = new List<Quaternion> ();
	List<Vector3> scales = new List<Vector3> ();

	void Awake ()
	{
		foreach (Rigidbody stump in stumps)
		{
			positions.Add (stump.transform.position);
			rotations.Add (stump.transform.rotation);
			scales.Add (stump.transform.localScale);
		}
	}

	/// <summary>
	/// The stored lists follow the order of the stumps array, so that array must not change after
	/// Awake.
	/// </summary>
	public void Reset ()
	{
		int i = 0;
		foreach (Rigidbody stump in stumps)
		{
			stump.velocity *= 0f;
			stump.transform.position = positions [i];
			stump.transform.rotation = rotations [i];
			stump.transform.localScale = scales [i];
			stump.velocity *= 0f;
			// Sleeping leaves the restored stumps at rest until something wakes them, such as
			// Explode.
			stump.Sleep ();
			i++;
		}
	}

	public void Explode (Rigidbody ball)
	{
		foreach (Rigidbody stump in stumps)
		{
			stump.WakeUp ();
			stump.AddExplosionForce (100f, ball.transform.position, 20f);
		}
	}
}
