/*
 * Moves to leftRightPositions[side]; a side outside 0 and 1 is ignored.
 */
using UnityEngine;

public class RunnerStandSide : MonoBehaviour {

    public Transform[] leftRightPositions;

    public void TriggerChangeSide(int side = 0)
    {
        if (side < 2 && side >= 0)
        {
            transform.position = leftRightPositions[side].position;
        }
    }
}
