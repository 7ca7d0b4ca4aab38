/*
 * Exposes Object.Destroy as an instance method taking the GameObject to remove.
 */
using UnityEngine;

public class DestroyObject : MonoBehaviour 
{
	public void Destroy(GameObject g)
	{
		Object.Destroy(g);
	}
}
