/*
 * Runs the defending side's bowling through MatchData.match.GetInning().defendingStats. Reset puts
 * bowler 0 on and picks a next bowler. EndOver and EndBall hand over to nextBowler after the
 * over's last legal ball, and NextWicket and ScoreRuns add to the current bowler's figures.
 */
using UnityEngine;
using System;

public class TeamBowling : MonoBehaviour
{
    public TextMesh bowler1_Score;
    public TextMesh bowler1_Name;
	
    public int nextBowler;

    

    public void Reset(TeamInfo info)
    {
        SetBowler(0);
        ChooseNextBowler();

        UpdateUI();
    }

    public Bowler GetBowler()
    {
        Inning currentInning = MatchData.match.GetInning();
        return currentInning.defendingStats.GetCurrentBowler();
    }

    public Bowler GetNextBowler()
    {
        Inning currentInning = MatchData.match.GetInning();
        return currentInning.defendingStats.bowlers[nextBowler];
    }

    public void SetBowler(int index)
    {
        Inning currentInning = MatchData.match.GetInning();
        currentInning.defendingStats.currentBowler = index;
    }

    public void NextBall()
    {
        UpdateUI();
    }

    public void EndBall(bool lastBallWide)
    {
        Inning current = MatchData.match.GetInning();

        // The ball is credited to the bowler who bowled it before any change of bowler below.
        GetBowler().EndBall(lastBallWide);
        if (!lastBallWide && current.defendingStats.isEndOfOver )
        {
            //Switch Bowlers
            SwitchBowlers();
            current.defendingStats.isEndOfOver = false;
        }
    }

    public void EndOver()
    {
        Inning current = MatchData.match.GetInning();
        current.defendingStats.isEndOfOver = true;
    }

    public void SwitchBowlers()
    {
        // This does not pick a new nextBowler, so ChooseNextBowler has to run before the next
        // switch or the same index comes back.
        SetBowler(nextBowler);
    }

    public void ChooseNextBowler()
    {
        Inning current = MatchData.match.GetInning();
        // The candidate is drawn from the first half of the list. With 11 bowlers it is the floor
        // of a value from 0 to 5.5, so index 0 to 5.
        int candidate = (int)(UnityEngine.Random.value * current.defendingStats.bowlers.Count/2);
        int retries = 0;
        // Rejects the bowler now on and anyone past a ball limit. With 20 overs the limit is 120 /
        // 5 - 3 = 21, so a bowler with 22 balls is skipped. After 12 redraws the last candidate is
        // kept even if it fails the test.
        while (current.defendingStats.currentBowler == candidate || current.defendingStats.bowlers[candidate].ballsBowled > (MatchData.match.overs*6/5)-3)
        {
            candidate = (int)(UnityEngine.Random.value * current.defendingStats.bowlers.Count / 2);
            retries++;
            if (retries > 11)
            {
                break;
            }
        }
        nextBowler = candidate;
        Debug.Log("NEW BOWLER IS " + GetNextBowler().GetCricketer().PrefName()); 
    }

    public void NextWicket()
    {
        GetBowler().wickets++;
        UpdateUI();
    }

    public void ScoreRuns(int runs)
    {
        GetBowler().runs+=runs;
    }

    public void UpdateUI()
    {
        if (bowler1_Name)
        {
            bowler1_Name.text = GetBowler().GetName(true, 1).ToUpper();
        }

        if (bowler1_Score)
        {
            
            // Figures read wickets/runs followed by completed overs and balls. For example, 2
            // wickets for 20 runs off 14 balls shows "2/20 (2.2)".
            bowler1_Score.text = GetBowler().wickets + "/" + GetBowler().runs + " (" + Mathf.FloorToInt(GetBowler().ballsBowled/6) + "." + Mathf.Max(GetBowler().ballsBowled % 6,0) + ")";
        }
    }
}
