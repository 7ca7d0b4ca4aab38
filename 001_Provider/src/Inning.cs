/*
 * Records one innings: the batting and bowling teams, every delivery in order, and the stats set
 * up for them. The two-argument constructor builds a Batter for each batting cricketer and a
 * Bowler for each bowling cricketer other than the keeper, with the bowlers ordered best first.
 * AddBallData numbers each delivery by the legal balls already bowled, so an extra shares its
 * number with the ball that follows it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Inning
{
    public TeamInfo teamBatting;
    public TeamInfo teamBowling;

    public List<BallData> balls = new List<BallData>();

    public BattingStats chasingStats;
    public BowlingStats defendingStats;

    int ballsBowled;
    int extraBallsBowled;

    /// <summary>
    /// Leaves the teams and stats null, so SetupBatting and SetupBowling cannot run until the teams
    /// are assigned.
    /// </summary>
    public Inning()
    { 

    }
    public Inning(TeamInfo battingTeam, TeamInfo bowlingTeam)
    {
        Debug.LogWarning(" NEW INNING: " + battingTeam.name);

        teamBatting = battingTeam;
        teamBowling = bowlingTeam;

        balls = new List<BallData>();

        SetupBatting();
        SetupBowling();
    }

    public void SetupBatting()
    {
        chasingStats = new BattingStats();
        chasingStats.batters = new Batter[teamBatting.cricketers.Count];

        for (int i = 0; i < teamBatting.cricketers.Count; i++)
        {
            chasingStats.batters[i] = new Batter(teamBatting, teamBatting.cricketers[i]);
        }

        chasingStats.wicketsFallen = 0;
        chasingStats.extras = 0;
        chasingStats.notOut = new int[] { 0, 1 };

        chasingStats.isEndOfOver = false;
    }

    public void SetupBowling()
    {
        defendingStats = new BowlingStats();
        defendingStats.bowlers = new List<Bowler>();

        // Reads a fixed 11 cricketers, so the bowling team must hold at least 11; the keeper,
        // matched by keeperID, is never added as a bowler.
        for (int i = 0; i < 11; i++)
        {
            if (teamBowling.cricketers[i].id != teamBowling.keeperID)
            {
                defendingStats.bowlers.Add(new Bowler(teamBowling, teamBowling.cricketers[i]));
            }
        }
        SortBowlers();

        defendingStats.isEndOfOver = false;
    }

    public void SortBowlers()
    {
        // Sorts descending by accuracy plus skill, so bowlers[0] is the strongest.
        defendingStats.bowlers.Sort(delegate (Bowler x, Bowler y) {
            return (y.GetCricketer().bowl_Accuracy + y.GetCricketer().bowl_Skill).CompareTo(x.GetCricketer().bowl_Accuracy + x.GetCricketer().bowl_Skill);
        });
    }

    public void AddBallData(BallData b)
    {
        // Numbered before the add as the legal balls bowled so far: 0 for the first delivery and 6
        // for the first ball of the second over.
        b.ballNumber = GetBallsBowled();
        balls.Add(b);

        if (b.result == BallData.BallResult.NoBall || b.result == BallData.BallResult.Wide)
        {
            Debug.LogWarning("EXTRA");
            extraBallsBowled++;
        }
    }

    public int GetBallsBowled()
    {
        // Wides and no-balls are left out, so 8 entries that include 2 wides give 6.
        return balls.Count - extraBallsBowled;
    }

    public string PrintBallData()
    {
        string text = "(" + GetBallsBowled() + ")" + " ";
        int lastBall = 0;

        foreach (BallData data in balls)
        {
            // Both tests hold for multiples of 6 above 0; C# % keeps the sign, so ball 0 fails.
            // lastBall stops an extra that shares the number from adding a second bar, so one bar
            // marks the start of each new over.
            if (data.ballNumber % 6 == 0 && (data.ballNumber - 1) % 6 == 5 && data.ballNumber > lastBall)
            {
                text += " |  ";
                lastBall = data.ballNumber;
            }
            text += data.ToString() + " ";
        }

        return text;
    }
}
