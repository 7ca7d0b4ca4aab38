/*
 * Runs the chasing side's innings in the current match. Every method reads
 * MatchData.match.GetInning().chasingStats, so a match and an inning must exist before any call.
 * notOut holds two indices into batters: slot 0 is the striker and slot 1 the non-striker.
 * ScoreRuns, EndOver, EndBall and NextWicket rotate these slots as balls, overs and wickets pass.
 * lastFacingBatter keeps who faced the ball so that EndBall credits the right batter after a swap,
 * and UpdateUI writes the pair, the score and the chase summary to whichever TextMesh fields are
 * assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using UnityEngine.UI;
using System;

public class TeamBatting : MonoBehaviour
{

    public TextMesh batter1_Name;
    public TextMesh batter1_Score;
    public TextMesh batter2_Name;
    public TextMesh batter2_Score;
    public TextMesh scoreboard_score;
    public TextMesh scoreboard_overs;
    public TextMesh scoreboard_ToWin;
    public TextMesh toWin_text;
    public TextMesh overs_text;

    public TextMesh batterKitNumber;
    public TextMesh batterKitName;
    public TextMesh runnerKitNumber;
    public TextMesh runnerKitName;


    /// <summary>
    /// The info argument is not read. The display is refreshed, and then the total is recalculated
    /// with its result discarded.
    /// </summary>
    public void Reset(TeamInfo info)
    {
        UpdateUI();
        CalculateTotalScore();
    }

    public Batter GetBatter()
    {
        // Returns the striker, the batter whose index is in notOut[0].
        return MatchData.match.GetInning().chasingStats.batters[MatchData.match.GetInning().chasingStats.notOut[0]];
    }

    public void NextWicket()
    {
        // Batters come in by array order with the openers at 0 and 1. After the first wicket,
        // wicketsFallen is 1 and index 2 takes the striker's slot. At ten wickets no new batter
        // exists, so the striker slot takes the non-striker's index and both slots then name the
        // same batter.
        var current = MatchData.match.GetInning();
        current.chasingStats.wicketsFallen++;
        current.chasingStats.notOut[0] = current.chasingStats.wicketsFallen < 10 ? current.chasingStats.wicketsFallen + 1 : current.chasingStats.notOut[1];
        UpdateUI();
    }

    public void ScoreRuns(int runs, BallStatus.BallState state, MatchReferee referee)
    {
        // Byes go to the team's extras and leave the striker's own score alone. Every other state
        // is credited to the striker through Batter.ScoreRuns, with the referee passed along.
        var inning = MatchData.match.GetInning();
        if (state == BallStatus.BallState.Byes)
        {
            inning.chasingStats.extras += runs;
        }
        else
        {            
            inning.chasingStats.batters[inning.chasingStats.notOut[0]].ScoreRuns(runs, referee);
        }

        // This is recorded before any swap below, so EndBall still credits the batter who actually
        // faced.
        inning.chasingStats.lastFacingBatter = inning.chasingStats.notOut[0];

        // An odd number of runs leaves the batters at opposite ends, so 1 or 3 runs change the
        // striker and 2 or 4 do not. Byes follow the same rule.
        if (runs % 2 != 0)
        {
            //Switch Batters
            SwitchBatters();
        }
    }

    /// <summary>
    /// Adds runs to extras only, with no batter credited and no change of strike.
    /// </summary>
    public void Extras(int runs)
    {
        var inning = MatchData.match.GetInning();
        inning.chasingStats.extras += runs; 
    }

    /// <summary>
    /// A missed ball goes to the striker's record, since notOut[0] faced it.
    /// </summary>
    public void BallMissed()
    {
        var inning = MatchData.match.GetInning();
        inning.chasingStats.batters[inning.chasingStats.notOut[0]].BallMissed();
    }

    public void NextBall()
    {
        var inning = MatchData.match.GetInning();
        // Marks the current striker as the batter facing the coming ball before the display is
        // refreshed.
        inning.chasingStats.lastFacingBatter = inning.chasingStats.notOut[0];
        UpdateUI();
    }

    public void EndBall(bool lastBallWide)
    {
        var current = MatchData.match.GetInning();
        // EndOver only raises a flag, and the change of ends happens here, after the next ball
        // that is not a wide. The flag is then cleared so the swap happens once per over. A wide
        // leaves the flag set, so the swap waits for the following legal ball.
        if (!lastBallWide && current.chasingStats.isEndOfOver)
        {
            //Switch Batters
            SwitchBatters();
            current.chasingStats.isEndOfOver = false;
        }
        // The ball is credited by lastFacingBatter, not notOut[0], so the swap just above cannot
        // move the ball to the wrong batter. The bounds check skips crediting when there is no
        // batters array or the index is past its end.
        if (current.chasingStats.batters != null && current.chasingStats.batters.Length > current.chasingStats.lastFacingBatter)
        {
            current.chasingStats.batters[current.chasingStats.lastFacingBatter].EndBall(lastBallWide);
        }
    }

    public void EndOver()
    {
        var current = MatchData.match.GetInning();
        // Only raises the flag. The strike actually changes in EndBall.
        current.chasingStats.isEndOfOver = true;
    }

    public void SwitchBatters()
    {
        Inning inning = MatchData.match.GetInning();
        // Swaps the two notOut slots through a temporary, so the old non-striker becomes the
        // striker.
        int oldNonStriker = inning.chasingStats.notOut[1];
        inning.chasingStats.notOut[1] = inning.chasingStats.notOut[0];
        inning.chasingStats.notOut[0] = oldNonStriker;

    }

    public void UpdateUI()
    {
        Inning inning = MatchData.match.GetInning();
        // After the tenth wicket both slots hold the same index, so the display is left as it was.
        if (inning.chasingStats.wicketsFallen < 10)
        {
            // Each target is optional. An unassigned TextMesh tests false through Unity's object
            // check and is skipped.
            if (batter1_Name)
            {
                batter1_Name.text = inning.chasingStats.batters[inning.chasingStats.notOut[0]].GetName(true, 1).ToUpper();
            }
            if (batter2_Name)
            {
                batter2_Name.text = inning.chasingStats.batters[inning.chasingStats.notOut[1]].GetName(true, 1).ToUpper();
            }
            if (batterKitNumber)
            {
                batterKitNumber.text = inning.chasingStats.batters[inning.chasingStats.notOut[0]].GetCricketer().kitNumber.ToString();
            }
            if (batterKitName)
            {
                batterKitName.text = inning.chasingStats.batters[inning.chasingStats.notOut[0]].GetName(true, 1).ToUpper();
            }
            if (runnerKitNumber)
            {
                runnerKitNumber.text = inning.chasingStats.batters[inning.chasingStats.notOut[1]].GetCricketer().kitNumber.ToString();
            }
            if (runnerKitName)
            {
                runnerKitName.text = inning.chasingStats.batters[inning.chasingStats.notOut[1]].GetName(true, 1).ToUpper();
            }
            if (batter1_Score)
            {
                // The format is runs with balls faced in brackets, such as "34 (27)". A negative
                // ball count is shown as 0.
                batter1_Score.text = inning.chasingStats.batters[inning.chasingStats.notOut[0]].GetScore() + " (" + Mathf.Max(0, inning.chasingStats.batters[inning.chasingStats.notOut[0]].ballsFaced) + ")";
            }
            if (batter2_Score)
            {
                batter2_Score.text = inning.chasingStats.batters[inning.chasingStats.notOut[1]].GetScore() + " (" + Mathf.Max(0, inning.chasingStats.batters[inning.chasingStats.notOut[1]].ballsFaced) + ")";
            }
            if (scoreboard_score)
            {
                scoreboard_score.text = CalculateTotalScore() + "/" + inning.chasingStats.wicketsFallen;
            }
            if (scoreboard_overs)
            {
                // Limited-overs games show overs bowled through ConvertOvers. Test matches blank
                // the field, and any other match type leaves it untouched.
                if (MatchData.match.type == Match.MatchType.LimitedOvers)
                {
                    scoreboard_overs.text = ConvertOvers(inning.GetBallsBowled());
                }
                else if (MatchData.match.type == Match.MatchType.TestMatch)
                {
                    scoreboard_overs.text = "";
                }
            }
            if (overs_text)
            {
                if (MatchData.match.type == Match.MatchType.TestMatch)
                {
                    overs_text.text = "";
                }
            }
            if (scoreboard_ToWin)
            {
                if (MatchData.match.type == Match.MatchType.LimitedOvers)
                {
                    // The chase line shows only while runs are still needed and balls remain, and
                    // is cleared otherwise. Each refresh picks one of the two formats with equal
                    // chance. For example, with 20 overs, 96 balls bowled, target 150 and total
                    // 120, the first format reads "30 runs from 24 balls".
                    if(MatchData.match.chaseTarget - CalculateTotalScore() > 0 && MatchData.match.overs * 6 - (MatchData.match.GetInning().GetBallsBowled()) > 0)
                    {
                        if(UnityEngine.Random.value < 0.5f)
                        {
                            scoreboard_ToWin.text = "" + (MatchData.match.chaseTarget - CalculateTotalScore()) + ((MatchData.match.chaseTarget - CalculateTotalScore()) > 1 ? " runs" : " run") + " from " + (MatchData.match.overs * 6 - inning.GetBallsBowled()) + " " + ((MatchData.match.overs * 6 - inning.GetBallsBowled()) > 1 ? "balls" : "ball");
                        }
                        else
                        {
                            // Rates are per six balls. For example, 30 needed from 24 balls gives
                            // 7.50. The current rate is 0 until a ball has been bowled.
                            scoreboard_ToWin.text = "Reqd.RR " + ((MatchData.match.chaseTarget - CalculateTotalScore()) / (float)(MatchData.match.overs * 6 - inning.GetBallsBowled()) * 6.0f).ToString("0.00") + " Current: " + (inning.GetBallsBowled() > 0 ? (float)CalculateTotalScore() / inning.GetBallsBowled() * 6.0f : 0f).ToString("0.00");
                        }
                        
                    }
                    else
                    {
                        scoreboard_ToWin.text = "";
                    }
                }else if (MatchData.match.type == Match.MatchType.TestMatch)
                {
                    // The test-match line uses the same two conditions but shows chaseTarget minus
                    // one minus the total. For example, a target of 150 and a total of 120 shows
                    // 29 more runs.
                    if (MatchData.match.chaseTarget - CalculateTotalScore() > 0 && MatchData.match.overs * 6 - (MatchData.match.GetInning().GetBallsBowled()) > 0)
                    {
                        scoreboard_ToWin.text = "" + (MatchData.match.chaseTarget - 1 - CalculateTotalScore()) + " more " + ((MatchData.match.chaseTarget - 1 - CalculateTotalScore()) > 1 ? " runs" : " run");
                        
                    }
                    else
                    {
                        scoreboard_ToWin.text = "";
                    }
                    
                }
            }
           
        }
    }

    public string ConvertOvers(int balls)
    {
        var inning = MatchData.match.GetInning();
        // Overs text formatting is delegated to the chasing stats of the current inning.
        return inning.chasingStats.ConvertOvers(balls);
    }

    public int CalculateTotalScore()
    {
        var inning = MatchData.match.GetInning();
        // The total comes from the chasing stats, and UpdateUI calls this several times in one
        // refresh.
        return inning.chasingStats.CalculateTotalScore();
    }
}



/// <summary>
/// Holds the defending side's bowling for one innings: the bowlers list, the index of the bowler
/// now on into that list, and the end-of-over flag that TeamBowling.EndOver raises and
/// TeamBowling.EndBall clears.
/// </summary>
[Serializable]
public class BowlingStats
{
    public List<Bowler> bowlers;
    public int currentBowler;
    public bool isEndOfOver;

    internal void PresetData(int[] IDs)
    {
        // Builds a Bowler for each ID in order. An existing entry at the same index is replaced
        // and keeps that entry's team. Past the end of the list, a new Bowler is appended using
        // the previous entry's team, so the list must hold at least one bowler when IDs is longer
        // than it.
        for (int i = 0; i < IDs.Length; i++)
        {
            Cricketer cricketer = DownloadTeamsData.MakeCricketer(IDs[i]);
            if (bowlers.Count > i)
            {
                bowlers[i] = new Bowler(bowlers[i].myTeam, cricketer);
            }
            else
            {
                bowlers.Add(new Bowler(bowlers[i - 1].myTeam, cricketer));
            }
        }
    }

    public Bowler GetBowlerFromID(int ID)
    {
        // Linear search by cricketer ID that returns the first bowler found, or null when none
        // matches.
        for (int i = 0; i < bowlers.Count; i++)
        {
            if (bowlers[i].GetCricketer().id == ID)
            {
                return bowlers[i];
            }
        }
        return null;
    }

    public Bowler GetCurrentBowler()
    {
        // currentBowler must be a valid index into bowlers, as set through TeamBowling.SetBowler.
        return bowlers[currentBowler];
    }

    public Bowler GetBestBowler()
    {
        // The most wickets wins, and a tie on wickets goes to fewer runs conceded. Because
        // bestRuns starts at 0, index 0 is returned when nobody has a wicket. For wickets 0, 2, 2
        // and runs 10, 30, 25, index 1 takes the lead and index 2 then replaces it on 25 runs.
        var bestWickets = 0;
        var bestRuns = 0;
        var bestBowler = 0;

        if (bowlers != null)
        {

            for (int i = 0; i < bowlers.Count; i++)
            {
                if (bowlers[i].wickets > bestWickets || (bowlers[i].wickets == bestWickets && bowlers[i].runs < bestRuns))
                {
                    bestWickets = bowlers[i].wickets;
                    bestRuns = bowlers[i].runs;
                    bestBowler = i;
                }
            }

        }
        else
        {
            // A missing list yields a fresh Bowler rather than null.
            return new Bowler();
        }

        return bowlers[bestBowler];
    }
}
