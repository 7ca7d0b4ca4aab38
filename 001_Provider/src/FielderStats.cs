/*
 * Plain holder of one fielder's transform, index and vectors toward a target.
 */
using UnityEngine;

public class FielderStats
{
	public Transform fielder;
	public int index;
	public Vector3 dirToTarget;
	public Vector3 targetVelOrth;
	public Vector3 targetVelTang;
	public float shotVelSpeed;
}
