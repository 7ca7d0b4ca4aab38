/*
 * Applies the tournament winner's team kits to the captain at start.
 */
using UnityEngine;

public class SetFielderKitsFromWinner : MonoBehaviour
{

    public PickClosestFielder captain;

    void Start()
    {
        captain.SetKitNamesFromTeam(TournamentData.saveData.tournament.tournamentWinner.team.ID);
    }
}
