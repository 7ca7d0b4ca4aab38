/*
 * Moves the keeper to standingPositions[0] when standing back and to [1] when up to the stumps, so
 * the array needs both entries.
 */
using UnityEngine;

public class KeeperStandingPosition : MonoBehaviour
{
    public Transform[] standingPositions;

    public void SetPosition(bool standUpToStumps = false)
    {
        if (!standUpToStumps)
        {
            transform.position = standingPositions[0].position;
        }
        else
        {
            transform.position = standingPositions[1].position;
        }
    }
}
