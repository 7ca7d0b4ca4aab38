/*
 * At start, passes this object's transform to the captain as its gather point.
 */
using UnityEngine;

public class Huddle : MonoBehaviour
{
    public PickClosestFielder captain;

    void Start ()
    {
        captain.SetGatherPoint(transform);
	}
}
