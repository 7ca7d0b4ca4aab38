/*
 * Hides its object once the current tournament type matches; deactivation stops Update, so it
 * stays hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideBasedOnTournamentType : MonoBehaviour
{
    public PlayerData.TournamentType type;

    void Update()
    {
        if (PlayerData.currentTournamentType == type)
        {
            gameObject.SetActive(false);
        }
    }
}
