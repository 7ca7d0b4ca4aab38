/*
 * Hides its object once the current match has the chosen type; deactivation stops Update, so the
 * object stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideBasedOnMatchType : MonoBehaviour
{
    public Match.MatchType type;

    void Update()
    {
        if (MatchData.match != null && MatchData.match.type == type)
        {
            gameObject.SetActive(false);
        }
    }
}
