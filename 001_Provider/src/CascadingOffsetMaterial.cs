/*
 * Stores an offset change and a material index, zero by default.
 */
using UnityEngine;

public class CascadingOffsetMaterial : MonoBehaviour {

	public Vector2 change;
	public int materialIndex = 0;

}
