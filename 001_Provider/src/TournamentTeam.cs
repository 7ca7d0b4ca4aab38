/*
 * Keeps one team's tournament record. Each win adds 2 to the private points counter and each tie
 * adds 1, and passing false to Win, Lose or Tie records nothing. TournamentPool.GetPoints reads
 * this counter only when the pool's ID is 0.
 */
using UnityEngine;
using System;

[Serializable] 
public class TournamentTeam
{
    public TeamInfo team;
    public int wins;
    public int losses;
    public int ties;
    public float netRunRate;

    int points = 0; 

    public TournamentTeam() {}
    
    public TournamentTeam(Team t)
    {
        team = t.info;
    }

    public TournamentTeam(TeamInfo t)
    {
        team = t;
    }

    public void Win(bool pointsCount = true)
    {
        if (pointsCount)
        {
            wins++;
            // This fixed two-point award is separate from any pointsPerWin configured on the pool.
            points += 2;
        }
    }

    public void Lose(bool pointsCount = true)
    {
        if (pointsCount)
        {
            losses++;
        }
    }

    public void Tie(bool pointsCount = true)
    {
        if (pointsCount)
        {
            ties++;
            points++;
        }
    }

    public int GetPoints()
    {
        return points;
    }

    public override string ToString()
    {
        return team.ToString();
    }
}
