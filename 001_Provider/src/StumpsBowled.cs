/*
 * Fires the stumps trigger when any listed bail collider enters this trigger.
 */
using UnityEngine;

public class StumpsBowled : MonoBehaviour
{
	public StumpsParent stumps;
	public Collider[] bails;

	void OnTriggerEnter (Collider other)
	{
		foreach (Collider bail in bails)
		{
			if (other.Equals (bail))
			{
				stumps.Trigger ();
			}
		}
	}
}
