/*
 * Wraps a TournamentPool with a cursor, currentGroup and currentMatch, pointing at the next match
 * the player's team plays. The call order is SetMyTeam, then SetData, then MatchFinished after
 * each game followed by PlayToMyNextMatch. MatchFinished copies the result from MatchData.match
 * into the scheduled fixture, and PlayToMyNextMatch autoplays the other fixtures and advances
 * through knockout rounds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class TournamentSaveData 
{   
    public TournamentPool tournament;

   public int currentGroup; 
   public int currentMatch;

   public TeamInfo chosenTeam;

    /// <summary>
    /// Set only at the end of SetData, once the cursor and MatchData.match are in place.
    /// </summary>
    public bool hasSetData = false;

    /// <summary>
    /// chosenTeam must be set through SetMyTeam before this call. Play starts at my first match.
    /// </summary>
    public void SetData(TournamentPool _pool)
    {
        tournament = _pool;
        // The cursor starts at the first match of the first group, and PlayToMyNextMatch then
        // moves it to my first unplayed fixture.
        currentGroup = 0;
        currentMatch = 0;
        tournament.SetMyTeam(chosenTeam);
        PlayToMyNextMatch();

        // MatchData.match is set to the fixture object held in the pool at the cursor.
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
        // Offers only the two sides of the current match when the pool is limited to the next
        // match. Otherwise the whole current group is offered.
        if (tournament.chooseTeamsFromNextMatchOnly)
        {
            List<TournamentTeam> teams = new List<TournamentTeam>();
            teams.Add(GetCurrentMatch().chasing);
            teams.Add(GetCurrentMatch().defending);
            return teams;
        }
        else
        {
            return tournament.groups[currentGroup].teams;
        }
    }

    public bool ProcessKnockoutStages()
    {
        int[] position = tournament.ProcessKnockoutStage();
        currentGroup = position[0];
        currentMatch = position[1];
        // Only the group named "Final" matches, because "Quarter-finals" and "Semi-finals" use a
        // lower-case f. The result is true only once that final's first match is complete.
        if (tournament.groups[currentGroup].name.Contains("Final") && tournament.groups[currentGroup].matches[0].isMatchComplete)
        {
            return true;
        }
        return false;
    }

    public void MatchFinished()
    {
        // Does nothing when there is no tournament or no live match. Otherwise the live match's
        // winBy, outcome and both stats are written into the fixture at the cursor before it is
        // finished.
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

    /// <summary>
    /// Autoplays the other fixtures before my next one and moves the current match to it. A finished
    /// stage goes on to the next knockout round; once I am out, the rounds are played to the winner.
    /// </summary>
    public void PlayToMyNextMatch()
    {
        while (tournament.tournamentWinner == null)
        {
            // Only the newest round is searched during knockouts. Every group is searched during
            // the group stage.
            int first = tournament.inKnockoutStages ? tournament.groups.Count - 1 : 0, myID = GetMyTeam().team.ID;
            Match next = null;
            for (int g = first; g < tournament.groups.Count && next == null; g++)
                next = tournament.groups[g].matches.Find(m => !m.isMatchComplete && (m.chasing.team.ID == myID || m.defending.team.ID == myID));
            for (int g = first; g < tournament.groups.Count; g++)
                foreach (Match m in tournament.groups[g].matches)
                    if (!m.isMatchComplete && m != next && (next == null || tournament.groups[g].matches.IndexOf(m) < tournament.groups[next.gi].matches.IndexOf(next)))
                        m.AutoplayMatch();
            if (next != null)
            {
                // As in the knockout rounds, my team is moved to the chasing side of the match I play.
                if (next.defending.team.ID == myID) { TournamentTeam me = next.defending; next.defending = next.chasing; next.chasing = me; }
                currentGroup = next.gi;
                currentMatch = tournament.groups[currentGroup].matches.IndexOf(next);
                return;
            }
            // No fixture of mine remains, so the next round is built. Once my team is out, this
            // repeats until ProcessKnockoutStage finds one winner and sets tournamentWinner, which
            // ends the loop.
            ProcessKnockoutStages();
        }
    }

    public void ClearWinner()
    {
        tournament.tournamentWinner = null;
    }
}
