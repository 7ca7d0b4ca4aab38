/*
 * On Start, sorts group groupID's teams by tournament points, highest first, with higher batting
 * skill breaking ties, and fills the table rows in that order.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class UITeamGroupTable : MonoBehaviour
{
    public int groupID;

    public UITeamPointsTable[] teams;

    public void Start()
    {
        if (TournamentData.saveData.tournament.groups.Count > groupID)
        {
            List<TournamentTeam> orderedTeams = new List<TournamentTeam>();
            // The sort works on a new list, so the group's own team order is not changed.
            orderedTeams.AddRange(TournamentData.saveData.tournament.groups[groupID].teams);

            // For example, a team with 6 points comes before one with 4; two teams on 4 points are
            // ordered by CalculateBattingSkill, highest first.
            orderedTeams.Sort((TournamentTeam x, TournamentTeam y) =>
                              {
                if(TournamentData.saveData.tournament.GetPoints(y) == TournamentData.saveData.tournament.GetPoints(x))
                {
                    return y.team.CalculateBattingSkill().CompareTo(x.team.CalculateBattingSkill());
                }
                return TournamentData.saveData.tournament.GetPoints(y).CompareTo(TournamentData.saveData.tournament.GetPoints(x)); 
			});
            
            for (int i = 0; i < orderedTeams.Count; i++)
            {
                // The teams array needs one row per team in the group.
                teams[i].Set(orderedTeams[i], TournamentData.saveData.tournament);
            }
        }
    }
}
