/*
 * Tracks one batter's innings: runs (kept as a prefixed string in scoreVal and read back through
 * GetScore), balls faced, boundaries, confidence and how they were dismissed. ScoreRuns is the
 * path for runs: it bumps the four/six counts, writes the new total with SetScore, then
 * StatisticsUpdate compares old and new totals to award milestones, XP, achievements and
 * leaderboard entries, and finally confidence is adjusted. EndBall counts legal deliveries and Out
 * records the dismissal and logs analytics. Shared state lives in PlayerData.statistics,
 * PlayerData.ach, MatchData.match.accumulatedXP and flags on the MatchReferee.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script stores everything related to the batter (their scores, how they were out, etc).
/// </summary>

[System.Serializable]
public class Batter : CricketPlayer
{
    /// <summary>
    /// Read by GetScore only to seed scoreVal when that string is empty; the running total itself
    /// is held in scoreVal.
    /// </summary>
    public int score;
    public int ballsFaced;
    public WicketType howOut;
    public Cricketer wicketTaker, secondaryWicketTaker;
    /// <summary>
    /// Kept within 0 to 100 by BallMissed and ChangeConfidence.
    /// </summary>
    public float confidence;
    public int fours, sixes;
    /// <summary>
    /// Count of consecutive 4s and 6s in StatisticsUpdate; any other run value resets it to 0.
    /// </summary>
    private int boundaryStreak;

    /// <summary>
    /// When false, EndBall skips counting the next non-wide ball and only sets this back to true.
    /// </summary>
    public bool hasFacedBall;

	/// <summary>
	/// Once true, GetScore no longer checks scoreVal for being empty and parses it directly.
	/// </summary>
	public bool overridestring = false;
	public string keys = "u9i23de123r197as"; //NOT SECURE. just to add a little obfuscation to our score value to avoid maybe scripters
	/// <summary>
	/// Holds scoreKeyPrefix followed by the decimal runs, e.g. prefix plus "57"; GetScore parses from index
	/// 16 onward.
	/// </summary>
	public string scoreVal = string.Empty;



	//-------------------
	//Consructors
	//-------------------
	public Batter() { }
    /// <summary>
    /// Confidence starts at 80% of composure, e.g. composure 75 gives 80 × 0.75 = 60.
    /// </summary>
    public Batter(TeamInfo t, Cricketer c) 
	{
        myTeam = t;
        myCricketer = c;
        // SetScore first calls GetScore, which seeds scoreVal from score (0) and sets
        // overridestring, before scoreVal is overwritten with the prefix plus "0".
        SetScore(0);
        ballsFaced = 0;
        confidence = 80f * (c.bat_skillComposure / 100f);
        boundaryStreak = 0;
        hasFacedBall = true;
    }

	/// <summary>
	/// GetScore drops the first 16 characters of scoreVal, which is this prefix's length, so the
	/// prefix must stay 16 characters long.
	/// </summary>
	public static string scoreKeyPrefix = "u9i23de123r197as"; //Static prefix used to build the score string


	/// <summary>
	/// Returns the digits after the prefix parsed as an int; if scoreVal has not been set yet it is
	/// first built from the score field.
	/// </summary>
	public int GetScore() //Uses the (not secure) encryption to make sure my score is not inflated artificially
		{
			if (!overridestring) //just intialized score not updated (score also not assigned yet, so we have to rely on string being blank
				{
					// Covers both an empty and a null scoreVal.
					if (scoreVal == string.Empty || scoreVal == null || scoreVal.Length < 1) //Not initialized yet, or bad string
					{
						Debug.Log("SCORE STRING WAS EMPTY OR SCORE VAL not equal SCORE: " + score + " vs " + scoreVal);
						scoreVal = scorekey;
						Debug.Log("SCoreval set to : " + scorekey);

						overridestring = true;
					} 
				}

			// With scoreVal holding the prefix plus "57", Substring(16) yields "57" and this
			// returns 57.
			return scorevalwithoutkeyint;
		}

    /// <summary>
    /// Replaces the total rather than adding to it; ScoreRuns passes the new total.
    /// </summary>
    public void SetScore(int value) 
	{
        Debug.Log("Add " + value + " to score: " + GetScore());
		scoreVal = scoreKeyPrefix + value;
		Debug.Log("Score now: " + GetScore()); //scorevalwithout key text should equal score text
    }


	private string scorekey { get { return scoreKeyPrefix + score.ToString(); } }
	private string scorevalwithoutkey { get { return scoreVal.Substring(16); } }
	private int scorevalwithoutkeyint { get { return int.Parse(scorevalwithoutkey); } }


    /// <summary>
    /// Records the dismissal; whoElse only replaces secondaryWicketTaker when it is non-null.
    /// </summary>
    public void Out(WicketType how, Cricketer who, Cricketer whoElse, MatchReferee referee) 
	{
        howOut = how;
        wicketTaker = who;
        if (whoElse != null) 
		{
            secondaryWicketTaker = whoElse;
        }
        
        // Qualifies when score % 50 is 49 and the score is above 48, so 49, 99 and 149 count; the
        // callback marks the achievement held and adds 10 XP.
        PlayerData.SetAchievement(!PlayerData.ach.hasGotOutFor49or99 && (GetScore() % 50 == 49) && GetScore() > 48, GPGStr.ach_hasGotOutFor49or99, 100.0f, delegate(bool success) {
			PlayerData.ach.hasGotOutFor49or99 = true;
			MatchData.match.accumulatedXP.Add(new XPAccumulate(10, "Achievements", referee.matchUniqueId, 5));
		});
		
		// Out on 0 is a duck: the statistic goes up and 5 XP is taken away.
		if(GetScore() == 0) {
			PlayerData.statistics.ducks++;
			
			MatchData.match.accumulatedXP.Add(new XPAccumulate(-5, "Ducks", referee.matchUniqueId, 0));
		}

        //Analytics
        UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("batterOut", new Dictionary<string, object>
        {
            { "batterID", myCricketer.id },
            { "batterScore", GetScore() },
            { "ballsFaced", ballsFaced },
            { "howOut", howOut.ToString() }
        });
        UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("wicketTaken", new Dictionary<string, object> 
        {
			{ "bowlerID", wicketTaker.id },
			{ "howOut", howOut.ToString() }
        });
        GoogleAnalyticsV4.instance.LogEvent("Batter_Out", howOut.ToString(), "Score", GetScore());
    }

    /// <summary>
    /// A wide never counts as a ball faced.
    /// </summary>
    public void EndBall(bool lastBallWide) 
	{
        if (!lastBallWide) 
		{
            if (hasFacedBall) 
			{
                ballsFaced++;
            }
            else 
			{
                hasFacedBall = true;
            }
        }
    }

	
    /// <summary>
    /// SetScore must run before StatisticsUpdate, which takes GetScore() - runs as the score before
    /// this shot.
    /// </summary>
    public void ScoreRuns(int runs, MatchReferee referee) 
	{
        if (runs == 6) {
            sixes++;
        }
        else if (runs == 4) {
            fours++;
        }

		// For example a score of 46 plus runs 4 stores 50.
		SetScore(GetScore()+runs);
        StatisticsUpdate(runs, referee);
        ChangeConfidence(runs);
    }

    /// <summary>
    /// Each miss costs 2 confidence, floored at 0.
    /// </summary>
    public void BallMissed() {
        confidence -= 2;
        confidence = Mathf.Max(confidence, 0);
    }

    /// <summary>
    /// Gains are 6 → +20, 4 → +14, 2, 3 or 5 → +8, 1 → +5, otherwise +2, capped at 100; e.g. 95
    /// plus a six gives 100.
    /// </summary>
    public void ChangeConfidence(int runs) {
        if (runs == 6) {
            confidence += 20;
        }
        else if (runs == 4) {
            confidence += 14;
        }
        else if (runs > 1) {
            confidence += 8;
        }
        else if (runs == 1) {
            confidence += 5;
        }
        else {
            confidence += 2;
        }
        confidence = Mathf.Min(confidence, 100);
    }

    /// <summary>
    /// Expects the new total already stored, since every milestone test compares GetScore() - runs
    /// (before) with GetScore() (after).
    /// </summary>
    private void StatisticsUpdate(int runs, MatchReferee referee) {
        if (runs == 6) {
            PlayerData.statistics.overallSixes++;
            boundaryStreak++;
            MatchData.match.accumulatedXP.Add(new XPAccumulate(3, "Sixes", referee.matchUniqueId, 1));
            UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent("six", new Dictionary<string, object> {
				{ "batterID", myCricketer.id },
            });
        }
        else if (runs == 4) {
            PlayerData.statistics.overallFours++;
            boundaryStreak++;
            MatchData.match.accumulatedXP.Add(new XPAccumulate(2, "Fours", referee.matchUniqueId, 1));
        }
        else {
            boundaryStreak = 0;
        }

        // A new record streak stores its length and the batter's cricketer id.
        if (boundaryStreak > PlayerData.statistics.biggestBoundaryStreak) {
            PlayerData.statistics.biggestBoundaryStreak = boundaryStreak;
            PlayerData.statistics.biggestBoundaryStreakCricketer = GetCricketer().id;
        }

        // A fifty is counted only when the shot crosses 50: 46 + 4 = 50 counts, 50 + 1 does not.
        // ballsFaced + 1 counts one ball more than ballsFaced holds now.
        if (GetScore() - runs < 50 && GetScore() >= 50) {
            PlayerData.statistics.fifties++;

            if (PlayerData.statistics.fastestFifty > ballsFaced+1 || PlayerData.statistics.fastestFifty == 0) {
                PlayerData.statistics.fastestFifty = ballsFaced+1;
                PlayerData.statistics.fastestFiftyCricketer = GetCricketer().id;
            }

			MatchData.match.accumulatedXP.Add(new XPAccumulate(10, "Half-century", referee.matchUniqueId, 5));

			PlayerData.SetAchievement(!PlayerData.ach.hasFifty, GPGStr.ach_Fifty, 100.0f, delegate(bool success) {
				PlayerData.ach.hasFifty = true;
				MatchData.match.accumulatedXP.Add(new XPAccumulate(25, "Achievements", referee.matchUniqueId, 5));
			});
			referee.batterCelebrate_HalfCentury = true;
        }
        else if(GetScore() - runs < 100 && GetScore() >= 100) {
			// Reaching 100 turns this batter's counted fifty into a century, so fifties drops by
			// one as centuries rises.
			PlayerData.statistics.fifties--;
            PlayerData.statistics.centuries++;

            if (PlayerData.statistics.fastestCentury > ballsFaced+1 || PlayerData.statistics.fastestCentury == 0) {
                PlayerData.statistics.fastestCentury = ballsFaced+1;
                PlayerData.statistics.fastestCenturyCricketer = GetCricketer().id;
            }
			
			MatchData.match.accumulatedXP.Add(new XPAccumulate(20, "Century", referee.matchUniqueId, 10));

			PlayerData.SetAchievement(!PlayerData.ach.hasCenturion, GPGStr.ach_Centurion, 100.0f, delegate(bool success) {
				PlayerData.ach.hasCenturion = true;
				MatchData.match.accumulatedXP.Add(new XPAccumulate(50, "Achievements", referee.matchUniqueId, 10));
			});
			PlayerData.SetAchievement(!PlayerData.ach.hasStarCenturion && myCricketer.GetBattingOvr() >= 90, GPGStr.ach_StarCenturion, 100.0f, delegate(bool success) {
				PlayerData.ach.hasStarCenturion = true;
				MatchData.match.accumulatedXP.Add(new XPAccumulate(65, "Achievements", referee.matchUniqueId, 5));
			});
			referee.batterCelebrate_Century = true;
		} else {
			// Each multiple of 50 from 150 to 1050 crossed by this shot sets only the century
			// celebration flag, with no statistics or XP.
			for (int i = 150; i < 1100; i += 50) {
				if (GetScore() - runs < i && GetScore() >= i) {
					referee.batterCelebrate_Century = true;
				}
			}
		}

		// A new career-best score records the total, balls and cricketer, and earns 10 XP.
		if(PlayerData.statistics.highestScore < GetScore()) {
			PlayerData.statistics.highestScore = GetScore();
			PlayerData.statistics.highestScoreBalls = ballsFaced+1;
			PlayerData.statistics.highestScoreCricketer = GetCricketer().id;

			// Leaderboard reports happen only in this tournament outside the qualification
			// difficulty; the tag is the preferred name and ball count.
			if(MatchData.match.tournamentName == "Cricket World Championship 2015" && MatchData.match.difficulty != Match.DifficultyMode.CWC2015_qualification) {
				GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(GetScore(), GPGStr.leaderboard_CWC_HighestBatterScore, GetCricketer().PrefName() + "-" + (ballsFaced+1), delegate(bool success) {
				});
				PlayerData.SetLeaderboard(true, GetScore(), GPGStr.leaderboard_CWC_HighestBatterScore, delegate(bool success) {                  
				});
			}

			MatchData.match.accumulatedXP.Add(new XPAccumulate(10, "Highest batter score", referee.matchUniqueId, 0));
		}

        // Tournament bests are tracked only in Legend difficulty.
        if (MatchData.match.tournamentName == "World T20 2016") {
            if (MatchData.match.difficulty == Match.DifficultyMode.Legend) {
                if (PlayerData.statistics.highestScore_WorldT202016 < GetScore()) {
                    PlayerData.statistics.highestScore_WorldT202016 = GetScore();
                    PlayerData.statistics.highestScoreCricketer_WorldT202016 = GetCricketer().id;
                    PlayerData.statistics.highestScoreBalls_WorldT202016 = ballsFaced + 1;
                    PlayerData.statistics.highestScoreTeam_WorldT202016 = MatchData.match.GetInning().teamBatting.ID;
                    Debug.Log("Highscore for individual batter / " + GetScore() + " / " + GetCricketer().FullName() + " / " + ballsFaced);
                    GoogleAnalyticsV4.instance.LogEvent("Match", "World T20 2016", "High Score", GetScore());
                }

                // Only scores above the server threshold are reported; the tag joins id, balls,
                // team, fours, sixes and difficulty with dashes.
                if (GetScore() > ServerSettings.GetInt(ServerSettings.BATTERHIGHSCORETHRESHOLD)) {
                    GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(GetScore(), GPGStr.leaderboard_WorldT20Batters, 
                            GetCricketer().id + "-" +
                            (ballsFaced + 1) + "-" +
                            MatchData.match.GetInning().teamBatting.ID + "-" + fours + "-" + sixes+ "-" + MatchData.match.difficulty.ToString(), delegate(bool success) { });
                }
            }
        } else if (MatchData.match.tournamentName == "IPL2016") {
            if (MatchData.match.difficulty == Match.DifficultyMode.Legend) {
                if (PlayerData.statistics.highestScore_IPL2016 < GetScore()) {
                    PlayerData.statistics.highestScore_IPL2016 = GetScore();
                    PlayerData.statistics.highestScoreCricketer_IPL2016 = GetCricketer().id;
                    PlayerData.statistics.highestScoreBalls_IPL2016 = ballsFaced + 1;
                    PlayerData.statistics.highestScoreTeam_IPL2016 = MatchData.match.GetInning().teamBatting.ID;
                    Debug.Log("Highscore for individual batter / " + GetScore() + " / " + GetCricketer().FullName() + " / " + ballsFaced);
                    GoogleAnalyticsV4.instance.LogEvent("Match", "IPL 2016", "High Score", GetScore());
                }

                if (GetScore() > ServerSettings.GetInt(ServerSettings.BATTERHIGHSCORETHRESHOLD)) {
                    GooglePlayGames.PlayGamesPlatform.Instance.ReportScore(GetScore(), GPGStr.leaderboard_IPL2016Batters,
                            GetCricketer().id + "-" +
                            (ballsFaced + 1) + "-" +
                            MatchData.match.GetInning().teamBatting.ID + "-" + fours + "-" + sixes + "-" + MatchData.match.difficulty.ToString(), delegate(bool success) { });
                }
            }
        }
    }

    // Overidden ToString that returns a string containing the displayname and plays out their wicket miannering
    public override string ToString() {
        // For a caught batter, secondaryWicketTaker must be set. A batter not out (no wicketTaker)
        // shows no dismissal.
        return GetName(false) + " " + GetName(false, 1).ToUpper() + " " + (ballsFaced > 0 && wicketTaker != null ? ((howOut == WicketType.Caught) ? ("c " + secondaryWicketTaker.PrefName()) : string.Empty) + " b " + wicketTaker.PrefName() : " ") + (ballsFaced > 0 ? (" " + GetScore() + " (" +ballsFaced + ")") : string.Empty);
    }

    /// <summary>
    /// Formats as score then balls, e.g. "57 (40)".
    /// </summary>
    internal string PrintStats()
    {
        return GetScore() + " (" + ballsFaced + ")";
    }
}
