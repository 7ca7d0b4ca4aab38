/*
 * Holds one tournament group: its teams and, after CalculateWinners, the teams that go through.
 * Teams are ranked by points from wins and ties, with batting skill breaking a tie on points. The
 * first numberAdvancingTeams of that order become the winners.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class Group
{
    public string name;
    public List<TeamInfo> importTeams;
    public List<TournamentTeam> teams;
    public List<Match> matches;
    public List<TournamentTeam> winners;

    int numberAdvancingTeams;
    int pointsPerWin;

    public Group(string groupName, List<TeamInfo> groupTeams, int _numberAdvancingTeams, int _pointsPerWin)
    {
        name = groupName;
        teams = new List<TournamentTeam>();
        foreach (TeamInfo team in groupTeams)
        {
            // Each team is looked up by ID in MasterList, so the team database must be registered
            // first; an unknown ID passes null to TournamentTeam.
            teams.Add(new TournamentTeam(MasterList.GetTeam(team.ID)));
        }
        numberAdvancingTeams = _numberAdvancingTeams;
        pointsPerWin = _pointsPerWin;
    }

    public Group(string groupName, List<TournamentTeam> groupTeams, int _numberAdvancingTeams, int _pointsPerWin)
    {
        name = groupName;
        teams = new List<TournamentTeam>();
        foreach (TournamentTeam team in groupTeams)
        {
            // The list is new but the TournamentTeam objects are the caller's, so changes to them
            // show in both.
            teams.Add(team);
        }
        numberAdvancingTeams = _numberAdvancingTeams;
        pointsPerWin = _pointsPerWin;
    }

    public void CalculateWinners()
    {
        // Sorts teams in place, highest first, so the group's own team order changes too.
        teams.Sort(delegate(TournamentTeam x, TournamentTeam y) {
            if (GetPoints(y) == GetPoints(x))
            {
                return y.team.CalculateBattingSkill().CompareTo(x.team.CalculateBattingSkill());
            }
            return GetPoints(y).CompareTo(GetPoints(x));
        });

        winners = new List<TournamentTeam>();
        // Needs at least numberAdvancingTeams teams in the group.
        for (int i = 0; i < numberAdvancingTeams; i++)
        {
            winners.Add(teams[i]);
        }
    }

    public int GetPoints(TournamentTeam t)
    {
        // pointsPerWin / 2 is integer division, so with 3 points per win a tie is worth 1, and 2
        // wins plus 1 tie give 7.
        return t.wins * pointsPerWin + Mathf.CeilToInt(t.ties * (pointsPerWin / 2));
    }
}
