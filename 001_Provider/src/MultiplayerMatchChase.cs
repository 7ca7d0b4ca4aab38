/*
 * Serializable record of one multiplayer match chase: participant IDs, each chasing team's batting
 * stats, the winner index and a status that starts as Incomplete.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class MultiplayerMatchChase
{
    public Match match;
    public List<BattingStats> chasingTeams;
    public List<string> participantIDs;
    public int winnerIndex;
    
    [SerializeField]
    public ChaseStatus status = ChaseStatus.Incomplete;
    public enum ChaseStatus
    {
        Complete,
        Incomplete
    }
}
