/*
 * On Start, walks every group's matches in order and fills the matchup widgets with those where
 * the player's team is chasing or defending.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITeamFixtures : MonoBehaviour
{
    public int groupID;

    public UITeamMatchup[] matchups;

    public void Start()
    {
        int i = 0;
        foreach (Group g in TournamentData.saveData.tournament.groups)
        {
            foreach (Match m in g.matches)
            {
                if (m.chasing.team.ID == TournamentData.saveData.GetMyTeam().team.ID || m.defending.team.ID == TournamentData.saveData.GetMyTeam().team.ID)
                {
                    // Fixtures beyond the number of widgets are skipped; i only advances when a
                    // widget is filled.
                    if (matchups.Length > i)
                    {
                        matchups[i].Set(m);
                        i ++;
                    }
                }

            }
        }
    }
}
