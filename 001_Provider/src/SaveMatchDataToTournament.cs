/*
 * Runs once a match ends. It advances the active tournament or sequence, scores the sequence's
 * star goals when the outcome is Chasing, and fills the batting scorecard. It pays credit rewards
 * on the first call only, then clears MatchData.match and saves the profile. Every step that reads
 * MatchData.match must stay before the line that sets it to null.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic; // Required when using Lists

public class SaveMatchDataToTournament : MonoBehaviour
{
    public Match finishedMatch;
    /// <summary>
    /// Set after the first Trigger. Later calls repeat the tournament, scorecard and save steps but
    /// skip the credit payout.
    /// </summary>
    public bool hasBeenTriggered;

    public ScorecardListBatting scorecard;

    public void Trigger()
    {
        if (PlayerData.currentTournamentType == PlayerData.TournamentType.Tournament)
        {
            // Unity applies LoadScene after this call returns, not at once, so the rest of Trigger
            // still runs for this match, including the save.
            if (MatchData.match != null && MatchData.match.tournamentName == "Multiplayer_Chase_5")
            {
                finishedMatch = MatchData.match;
                PlayerPrefs.SetInt("Multiplayer5overComplete", 1);
                SceneManager.LoadScene("MultiplayerSetup");
            }

            // MatchFinished runs before GetCurrentMatch and PlayToMyNextMatch after it, so
            // finishedMatch is whatever the tournament reports as current between those two calls.
            if (TournamentData.saveData != null)
            {
                TournamentData.saveData.MatchFinished();
                finishedMatch = TournamentData.saveData.GetCurrentMatch();
                TournamentData.saveData.PlayToMyNextMatch();
            }
            else
            {
                finishedMatch = MatchData.match;
            }
        }
        else if(PlayerData.currentTournamentType == PlayerData.TournamentType.Sequence && SeqData.sequence != null)
        {
            if (MatchData.match.outcome == Match.MatchOutcome.Chasing)
            {
                StarredMatch curMatch = SeqData.sequence.GetCurrentMatch();
                foreach (StarGoal goal in curMatch.goals)
                {
                    switch (goal.type)
                    {
                        case Condition.ConditionType.BallsLeft:
                            // Balls left is overs times six minus balls bowled; with 5 overs and
                            // 27 balls bowled the goal receives 3.
                            goal.CheckGoalComplete(MatchData.match.overs * 6 - MatchData.match.GetInning().GetBallsBowled());
                            break;

                        case Condition.ConditionType.WicketsLost:
                            goal.CheckGoalComplete(MatchData.match.GetInning().chasingStats.wicketsFallen);
                            break;

                        case Condition.ConditionType.BallsTaken:
                            goal.CheckGoalComplete(MatchData.match.GetInning().GetBallsBowled());
                            break;

                        case Condition.ConditionType.PlayerBalls:
                            // For the two player goals, secondaryValue is used as the batter ID
                            // passed to GetBatterFromID.
                            goal.CheckGoalComplete(MatchData.match.GetInning().chasingStats.GetBatterFromID(goal.secondaryValue).ballsFaced);
                            break;

                        case Condition.ConditionType.PlayerScore:
                            goal.CheckGoalComplete(MatchData.match.GetInning().chasingStats.GetBatterFromID(goal.secondaryValue).GetScore());
                            break;

                        case Condition.ConditionType.ChaseTarget:
                            goal.CheckGoalComplete(MatchData.match.GetInning().chasingStats.CalculateTotalScore());
                            break;

                        default:
                            break;
                    }
                }

                curMatch.CountStarsGoals();

                Debug.LogError("STARS *" + curMatch.CountStarsGoals() + "  now we have earned" + SeqData.sequence.starsEarned);

            }

            
            finishedMatch = MatchData.match;
            SeqData.sequence.MatchFinished();
            
        }

        // The chasing side's stats are cloned here, before MatchData.match is cleared below.
        scorecard.batting = ObjectCopier.Clone(MatchData.match.GetInning().chasingStats);
        scorecard.Trigger();

        if(!hasBeenTriggered)
        {
            // Credits every XP entry whose matchUnique equals that of the last entry. Example:
            // entries with matchUnique 4, 5, 5 and crReward 10, 20, 30 add 50. An empty list skips
            // the loop.
            for (int i = 0; i < PlayerData.xpa.xp.Count; i++)
            {
                if (PlayerData.xpa.xp[i].matchUnique == PlayerData.xpa.xp[PlayerData.xpa.xp.Count - 1].matchUnique)
                {
                    PlayerData.credits += PlayerData.xpa.xp[i].crReward;
                }
            }
        }

        hasBeenTriggered = true;
        MatchData.match = null;
        // Save runs on every call, so the advanced tournament or sequence and the new credits are
        // written to the save file.
        SaveLoad.Save();
        
    }
}
