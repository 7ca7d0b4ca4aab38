/*
 * Holds one tournament. It deals a league's teams from MasterList into groups, schedules
 * round-robin fixtures in each group, and appends knockout rounds to groups as further Group
 * entries when a stage ends. Load builds groups and fixtures. SetMyTeam and GetMyTeam find the
 * player's team by ID. ProcessKnockoutStage reads the winners of the live stage to add the next
 * round, or sets tournamentWinner when one winner is left. While inKnockoutStages is true, the
 * last entry of groups is the round in play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class TournamentPool
{
    public int ID;

    public string name;
    public List<Group> groups;
    private List<TeamInfo> teamList;

    public TeamInfo myTeam;
    public TournamentTeam myTournamentTeam;
    /// <summary>
    /// Passed into every Match this pool creates.
    /// </summary>
    public int overs = 10;
    /// <summary>
    /// When true, Load also resolves myTeam, and TournamentSaveData.GetMatchTeams offers only the
    /// two sides of the current match.
    /// </summary>
    public bool chooseTeamsFromNextMatchOnly = true;
    public TournamentTeam tournamentWinner;

    /// <summary>
    /// Set by SetMyTeam and left at 0 until then. GetMyGroup, GetMyMatch and the last fallback of
    /// GetMyTeam read them.
    /// </summary>
    private int myTeam_GroupIndex;
    private int myTeam_TeamIndex;
    public bool inKnockoutStages = false;
    public bool tournamentComplete = false;
    public bool tournamentStarted = false;

    /// <summary>
    /// Number of fixtures scheduled for each pair in a group, with sides alternating between them.
    /// </summary>
    public int matchesAgainstEachTeamInGroup = 2;

    public bool oversChangeable = true;
    public bool difficultyChangeable = true;
    public bool difficultyUnchangeable = false;

    public int qualifiersFromGroup = 2;
    /// <summary>
    /// Given to each Group and used by GetPoints for tournaments whose ID is not 0.
    /// </summary>
    public int pointsPerWin = 2;

    public Match.DifficultyMode difficulty = Match.DifficultyMode.Professional;
    
    /// <summary>
    /// Only Unity's Inspector serialization skips this private field; the BinaryFormatter save
    /// keeps it. PopulateMatches rebuilds unless it is set.
    /// </summary>
    private bool populated = false;

    public void Load()
    {
        // In this branch myTeam must already hold a team, because SetMyTeam reads it. Both
        // branches rebuild groups from the master list before scheduling.
        if (chooseTeamsFromNextMatchOnly)
        {
            Debug.LogWarning("Importing Tournament Teams for " + name);
            ImportFromMasterList();
            SetMyTeam(myTeam);
            PopulateMatches();
        }
        else
        {
            Debug.LogWarning("One off Tournament!");
            ImportFromMasterList();
            PopulateMatches();
            
        }
        inKnockoutStages = false;
    }

    private void ImportFromMasterList()
    {
        // The league is looked up by this tournament's name, and its ID replaces ours, which
        // changes how GetPoints scores teams.
        League league = MasterList.masterList.GetLeagueFromName(name);
        ID = league.ID;
        Debug.LogWarning("TP: Using League " + league.name + " ID: " + league.ID);
        List<List<TeamInfo>> teams = new List<List<TeamInfo>>();
        Debug.LogWarning("TP: Groups: " + league.groupCount);
        for (int g = 0; g < league.groupCount; g++)
        {
            teams.Add(new List<TeamInfo>());
        }

        // Teams are dealt in turn, so team k goes to group k mod groupCount. With 6 teams and 2
        // groups, group 0 gets teams 0, 2 and 4 and group 1 gets teams 1, 3 and 5. groupCount must
        // be above zero for the modulo.
        int group = 0;
        teamList = new List<TeamInfo>();
        Debug.LogWarning("TP: Teams: " + league.teams.Count);
        foreach (Team t in league.teams)
        {
            Debug.LogWarning("Adding Group " + group + " team " + t.name);
            teamList.Add(t.info);
            teams[group].Add(t.info);

            group++;
            group %= league.groupCount;
        }

        groups = new List<Group>();
        for (int g = 0; g < league.groupCount; g++)
        {
            Debug.LogWarning("TP: Add Group: " + g);
            groups.Add(new Group("Group " + g, teams[g], qualifiersFromGroup, pointsPerWin));
        }
    }

    private void ImportTeams(Group g)
    {
        // Replaces the group's teams with a new TournamentTeam for each entry in importTeams, in
        // the same order.
        g.teams = new List<TournamentTeam>();
        for (int t = 0; t < g.importTeams.Count; t++)
        {
            g.teams.Add(new TournamentTeam(g.importTeams[t]));
        }
    }

    public List<TeamInfo> GetAllTeams()
    {
        return teamList;
    }

    public Match GetMatch(int group, int matchIndex)
    {
        return groups[group].matches[matchIndex];
    }

    public bool GetMyMatch(TournamentTeam me, out Match match)
    {
        // Returns the first fixture in my group that has my team on either side, matched by team
        // ID, or false with a null match.
        foreach (Match m in groups[myTeam_GroupIndex].matches)
        {
            if (m.chasing.team.ID == me.team.ID || m.defending.team.ID == me.team.ID)
            {
                match = m;
                return true;
            }
        }
        match = null;
        return false;
    }

    public void SetMyTeam(TeamInfo t)
    {
        Debug.LogWarning("Setting MyTeam to " + t.ToString());
        // The search runs backward, from the last group and last team, and stops at the first ID
        // match. Knockout groups are appended, so a team that has reached a later round is found
        // there before its original group. When nothing matches, all fields keep their old values.
        for (int i = groups.Count - 1; i >= 0; i--)
        {
            for (int j = groups[i].teams.Count - 1; j >= 0; j--)
            {
                Debug.LogWarning("Is group ["+i+"]["+j+"] "+ groups[i].teams[j].team.ToString() + " equal to "+ t.ToString());
                if (groups[i].teams[j].team.ID == t.ID)
                {
                    myTeam = groups[i].teams[j].team;
                    myTeam_GroupIndex = i;
                    myTeam_TeamIndex = j;
                    myTournamentTeam = groups[i].teams[j];
                    return;
                }
            }
        }
    }

    public TournamentTeam GetMyTeam()
    {
        // Returns the cached entry when present. Otherwise it searches groups forward by myTeam's
        // ID, and as a last resort uses the stored indices.
        if (myTournamentTeam != null)
        {
            return myTournamentTeam;
        }
        if (myTeam != null)
        {
            for (int i = 0; i < groups.Count; i++)
            {
                for (int j = 0; j < groups[i].teams.Count; j++)
                {
                    TournamentTeam t = groups[i].teams[j];
                    if (t.team.ID == myTeam.ID)
                    {
                        myTournamentTeam = t;
                        return myTournamentTeam;
                    }
                }
            }
        }
        return groups[myTeam_GroupIndex].teams[myTeam_TeamIndex];
    }

   

    public void PopulateMatches()
    {
        // Scheduling is skipped only when populated is set and the last group already has
        // fixtures. Otherwise every group's match list is rebuilt from scratch.
        if (populated && groups[groups.Count - 1] != null && groups[groups.Count - 1].matches != null && groups[groups.Count - 1].matches.Count > 0)
        {
            return;
        }

        for (int i = 0; i < groups.Count; i++)
        {
            Group g = groups[i];
            g.matches = new List<Match>();

            // Populate Group matches
            int matchID = 0;
            // Each unordered pair is scheduled once, and the already-scheduled check covers both
            // orders. With teams A, B and C and two fixtures per pair this gives six matches with
            // IDs 0 to 5: A and B with sides swapped between IDs 0 and 1, then A and C, then B and
            // C. IDs are assigned before sorting, so after the sort they no longer match list
            // positions.
            for (int t = 0; t < g.teams.Count; t++)
            {
                TournamentTeam defendingTeam = g.teams[t];
                foreach (TournamentTeam chasingTeam in g.teams)
                {
                    if (chasingTeam != defendingTeam)
                    {
                        bool alreadyScheduled = false;
                        foreach (Match m in g.matches)
                        {
                            if ((m.defending == chasingTeam && m.chasing == defendingTeam) || (m.defending == defendingTeam && m.chasing == chasingTeam))
                            {
                                alreadyScheduled = true;
                                break;
                            }
                        }
                        if (!alreadyScheduled)
                        {
                            bool swapSides = false;
                            for (int m = 0; m < matchesAgainstEachTeamInGroup; m++)
                            {
                                if (!swapSides)
                                {
                                    g.matches.Add(new Match(name, defendingTeam, chasingTeam, overs, i, matchID, true, true, 1f, oversChangeable));
                                }
                                else
                                {
                                    g.matches.Add(new Match(name, chasingTeam, defendingTeam, overs, i, matchID, true, true, 1f, oversChangeable));
                                }
                                matchID++;
                                swapSides = !swapSides;
                            }
                        }
                    }
                }
            }
            // Orders each group's fixtures by batting skill. myTeam must be set here.
            g.matches.Sort((Match x, Match y) => {
                int myID = myTeam.ID;
                // When both fixtures involve my team, they are ordered by the opponent's batting
                // skill, weakest first, so my games run from easier to harder opponents. In every
                // other case, the chasing teams' skills are compared.
                if (y.defending.team.ID == myID && x.chasing.team.ID == myID)
                {
                    return x.defending.team.CalculateBattingSkill().CompareTo(y.chasing.team.CalculateBattingSkill());
                }
                else if (y.chasing.team.ID == myID && x.defending.team.ID == myID)
                {
                    return x.chasing.team.CalculateBattingSkill().CompareTo(y.defending.team.CalculateBattingSkill());
                }
                else if (y.chasing.team.ID == myID && x.chasing.team.ID == myID)
                {
                    return x.defending.team.CalculateBattingSkill().CompareTo(y.defending.team.CalculateBattingSkill());
                }
                else if (y.defending.team.ID == myID && x.defending.team.ID == myID)
                {
                    return x.chasing.team.CalculateBattingSkill().CompareTo(y.chasing.team.CalculateBattingSkill());
                }
                else
                {
                    return x.chasing.team.CalculateBattingSkill().CompareTo(y.chasing.team.CalculateBattingSkill());
                }

            });
        }

        populated = true;
    }

    public int[] ProcessKnockoutStage()
    {
        // During the group stage every group's winners are gathered. Once in knockouts, only the
        // last group, which is the round just played, is read.
        int winnerCount = 0;
        int firstGroup = 0;
        if (inKnockoutStages)
        {
            Debug.Log("In Knockout stage: " + groups[groups.Count - 1].matches.Count + " matches in stage");
            firstGroup = groups.Count - 1;
        }
        List<TournamentTeam> allWinningTeams = new List<TournamentTeam>();
        for (int g = firstGroup; g < groups.Count; g++)
        {
            groups[g].CalculateWinners();
            Debug.Log(g + " Add winners: " + groups[g].winners.Count);
            allWinningTeams.AddRange(groups[g].winners);
            winnerCount += groups[g].winners.Count;
        }

        inKnockoutStages = true;
        Debug.Log("NUmber of teams through: " + winnerCount);
        // Eight qualifiers form quarter-finals pairing winners 0 with 7, 1 with 6, 2 with 5 and 3
        // with 4, in the order the groups returned them. Other counts not handled below add no
        // round.
        if (winnerCount == 8)
        {
            groups.Add(new Group("Quarter-finals", allWinningTeams, 4, pointsPerWin));
            groups[groups.Count - 1].matches = new List<Match>();
            groups[groups.Count - 1].matches.Add(new Match(name, allWinningTeams[0], allWinningTeams[7], overs, groups.Count - 1, 0, false, false,1.05f, oversChangeable));
            groups[groups.Count - 1].matches.Add(new Match(name, allWinningTeams[1], allWinningTeams[6], overs, groups.Count - 1, 1, false, false, 1.05f, oversChangeable));
            groups[groups.Count - 1].matches.Add(new Match(name, allWinningTeams[2], allWinningTeams[5], overs, groups.Count - 1, 2, false, false, 1.05f, oversChangeable));
            groups[groups.Count - 1].matches.Add(new Match(name, allWinningTeams[3], allWinningTeams[4], overs, groups.Count - 1, 3, false, false, 1.05f, oversChangeable));
        }
        else if (winnerCount == 4)
        {
            groups.Add(new Group("Semi-finals", allWinningTeams, 2, pointsPerWin));
            Group lastGroup = groups[groups.Count - 2];
            groups[groups.Count - 1].matches = new List<Match>();
            Debug.Log("last group name was: " + lastGroup.name);
            // "Quarter-finals", "Semi-finals" and "Final" all contain "inal" and "Group n" does
            // not. So after a knockout round the next round pairs the winners of matches 0 and 1
            // and of matches 2 and 3. Straight from the groups, qualifiers are seeded 0 against 3
            // and 1 against 2.
            if (lastGroup.name.Contains("inal"))
            {
                groups[groups.Count - 1].matches.Add(new Match(name, lastGroup.matches[0].GetWinner(), lastGroup.matches[1].GetWinner(), overs, groups.Count - 1, 0, false, false, 1.1f, oversChangeable));
                groups[groups.Count - 1].matches.Add(new Match(name, lastGroup.matches[2].GetWinner(), lastGroup.matches[3].GetWinner(), overs, groups.Count - 1, 1, false, false, 1.1f, oversChangeable));
            }
            else
            {
                groups[groups.Count - 1].matches.Add(new Match(name, allWinningTeams[0], allWinningTeams[3], overs, groups.Count - 1, 0, false, false, 1.1f, oversChangeable));
                groups[groups.Count - 1].matches.Add(new Match(name, allWinningTeams[1], allWinningTeams[2], overs, groups.Count - 1, 1, false, false, 1.1f, oversChangeable));
            }
        }
        else if (winnerCount == 2)
        {
            // Two qualifiers go to a single final, built from the previous round's first two match
            // winners when that round was a knockout.
            groups.Add(new Group("Final", allWinningTeams, 1, pointsPerWin));
            Group lastGroup = groups[groups.Count - 2];
            groups[groups.Count - 1].matches = new List<Match>();
            if (lastGroup.name.Contains("inal"))
            {
                groups[groups.Count - 1].matches.Add(new Match(name, lastGroup.matches[0].GetWinner(), lastGroup.matches[1].GetWinner(), overs, groups.Count - 1, 0, false, false, 1.15f, oversChangeable));
            }
            else
            {
                groups[groups.Count - 1].matches.Add(new Match(name, allWinningTeams[0], allWinningTeams[1], overs, groups.Count - 1, 0, false, false,1.15f, oversChangeable));
            }
        }
        else if (winnerCount == 1)
        {
            // With one winner left, the champion is the winner of the last round's first match.
            tournamentWinner = groups[groups.Count - 1].matches[0].GetWinner();
        }

        for (int g = firstGroup; g < groups.Count; g++)
        {
            foreach (Match m in groups[g].matches)
            {
                if (!m.isMatchStarted && !m.isMatchComplete && m.defending.team.ID == GetMyTeam().team.ID)
                {
                    TournamentTeam me = m.defending;
                    m.defending = m.chasing;
                    m.chasing = me;
                }
            }
        }
        
        // Points at the first match of the last group, which is the newest round when one was
        // added.
        return new int[] { groups.Count-1, 0 };
    }

    public Group GetMyGroup()
    {
        return groups[myTeam_GroupIndex];
    }

    public int GetPoints(TournamentTeam t)
    {
        // A tournament with ID 0 uses the team's own counter, 2 per win and 1 per tie. Otherwise
        // ties earn half of pointsPerWin rounded up, so with 3 per win, 2 wins and 1 tie give 3 *
        // 2 + 2 = 8.
        if (ID == 0)
        {
            return t.GetPoints();
        }
        else
        {
            return t.wins * pointsPerWin + t.ties * Mathf.CeilToInt(pointsPerWin / 2f);
        }
    }
}
