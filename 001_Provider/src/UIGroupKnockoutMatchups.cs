/*
 * On Start, fills the matchup widgets with each match of group groupID, when that group exists.
 */
using UnityEngine;

public class UIGroupKnockoutMatchups : MonoBehaviour {

    public int groupID;

    public UITeamMatchup[] matchups;

    public void Start()
    {
        if (TournamentData.saveData.tournament.groups.Count > groupID)
        {
            // The matchups array needs at least as many entries as the group has matches.
            for (int i = 0; i < TournamentData.saveData.tournament.groups[groupID].matches.Count; i++)
            {
                matchups[i].Set(TournamentData.saveData.tournament.GetMatch(groupID, i));
            }
        }
    }
}
