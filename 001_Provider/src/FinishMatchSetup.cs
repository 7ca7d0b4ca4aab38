/*
 * Fires one of two triggers, depending on whether the current MatchData match has already started.
 */
using UnityEngine;

public class FinishMatchSetup : MonoBehaviour
{
    public TriggerScript ifMatchStarted;
    public TriggerScript ifMatchNotStarted;

    public void Trigger()
    {
        if (MatchData.match.isMatchStarted)
        {
            ifMatchStarted.Trigger();
        }
        else
        {
            ifMatchNotStarted.Trigger();
        }

    }
}
