/*
 * Static registry of the team list and of lookup tables by ID, filled by MasterTeamList once team
 * data has loaded. GetTeam and GetTournament return null for an unknown ID, and throw if called
 * before their dictionary is assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MasterList
{
    public static MasterTeamList masterList;

    [SerializeField]
    public static Dictionary<int, Team> teamDatabase;
    [SerializeField]
    public static Dictionary<int, TournamentPool> tournamentDatabase;

    public static Team GetTeam(int id)
    {
        Team team = null;
        teamDatabase.TryGetValue(id, out team);
        return team;
    }

    public static TournamentPool GetTournament(int id)
    {
        TournamentPool pool = null;
        tournamentDatabase.TryGetValue(id, out pool);
        return pool;
    }
}
