using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Save state for a tournament run: the pool, the position of the current fixture, and the chosen
/// team.
/// </summary>
[Serializable]
public class TournamentSaveData 
{   
    public TournamentPool tournament;

   public int currentGroup; 
   public int currentMatch;

   public TeamInfo chosenTeam;

    public bool hasSetData = false;

    /// <summary>
    /// chosenTeam must be set through SetMyTeam before this call. Play restarts from group 0, match
    /// 0.
    /// </summary>
    public void SetData(TournamentPool _pool)
    {
        tournament = _pool;
        currentGroup = 0;
        currentMatch = 0;
        tournament.SetMyTeam(chosenTeam);

        MatchData.match = GetCurrentMatch();

        Debug.LogWarning("Saved Tournament: " + tournament.name + " Playing as " + tournament.GetMyTeam().ToString() + " Tournament next match is "+MatchData.match.ToString());

        hasSetData = true;
    }

    public Match GetCurrentMatch()
    {
        return tournament.GetMatch(currentGroup,currentMatch);
    }

    public void SetMyTeam(TeamInfo t)
    {
        chosenTeam = t;
    }

    public TournamentTeam GetMyTeam()
    {
        return tournament.GetMyTeam();
    }

    public Group GetMyGroup()
    {
        return tournament.GetMyGroup();
    }

    public List<TournamentTeam> GetCurrentTeamsGroup()
    {
        return tournament.groups[currentGroup].teams;
    }

    public List<TournamentTeam> GetMatchTeams()
    {
        if (tournament.chooseTeamsFromNextMatchOnly)
        {
            List<TournamentTeam> us = new List<TournamentTeam>();
            us.Add(GetCurrentMatch().chasing);
            us.Add(GetCurrentMatch().defending);
            return us;
        }
        else
        {
            return tournament.groups[currentGroup].teams;
        }
    }

    public bool ProcessKnockoutStages()
    {
        int[] matchID = tournament.ProcessKnockoutStage();
        currentGroup = matchID[0];
        currentMatch = matchID[1];
        // Reports the tournament as over only when the newest group's name contains "Final" and
        // its first match is complete.
        if (tournament.groups[currentGroup].name.Contains("Final") && tournament.groups[currentGroup].matches[0].isMatchComplete)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Copies the result of the live match into the stored fixture before finishing it.
    /// </summary>
    public void MatchFinished()
    {
        if (tournament != null && MatchData.match != null)
        {
            GetCurrentMatch().winBy = MatchData.match.winBy;
            GetCurrentMatch().outcome = MatchData.match.outcome;
            GetCurrentMatch().chasingStats = MatchData.match.chasingStats;
            GetCurrentMatch().defendingStats = MatchData.match.defendingStats;
            GetCurrentMatch().FinishMatch();
            Debug.LogWarning("SAVED MATCH #" + currentGroup + "/"+currentMatch + ": " + GetCurrentMatch().ToString());
        }
    }

    public void ClearWinner()
    {
        tournament.tournamentWinner = null;
    }
}
