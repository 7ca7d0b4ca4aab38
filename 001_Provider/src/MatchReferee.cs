/*
 * Runs one cricket match scene. Trigger builds or resumes MatchData.match, and each delivery then
 * ends through one of the scoring calls (WicketFall, RunsScored, WidesScored, BallFielded). Each
 * of these records the ball, starts a pause and checks for the end of the match and the over. The
 * shared float currentWait is the state machine: any negative value lets scoring calls through, a
 * positive value counts down in Update, 0 lets Update run one pending action picked by flags, and
 * -9000 counts down to closing the match. Update consumes the flags set when a ball ends in a
 * fixed priority order, and most paths finish in EndBall, which saves progress and resets the
 * scene for the next delivery. When the match ends, NextInning settles the outcome, statistics,
 * leaderboards, achievements and XP, then loads the results scene.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Cloud.Analytics;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

public class MatchReferee : MonoBehaviour
{
    /// <summary>
    /// Base pause in seconds after a ball, scaled by outcome: with 1 s this gives 1.25 s after a
    /// wicket, 1 s after a boundary, 0.75 s after a wide, 0.55 s after 0 to 3 runs and 0.45 s after
    /// a dot ball.
    /// </summary>
    public float waitBetweenBalls = 1f;
    /// <summary>
    /// Starts at -1 so the first ball can be scored; scoring calls compare it with 0, and Update
    /// compares it exactly with 0 and with -9000.
    /// </summary>
    private float currentWait = -1;
    public BatHit batter;
    public BatterMove batterMove;
    public CameraCricket camera;
    public Bowl bowler;
    public TeamBatting teamScore;
    public TeamBowling teamBowling;
    public BallStatus ballStatus;
    public GameObject currentBall;
    public PickClosestFielder fielderCaptain;
    public StumpCamSlowMo slowMo;
    public StumpsParent stumps, stumps2;
    public SummaryBar summaryBar;
    public GameObject scoreboard;
    public BatterWalkOut batter_WalkOut, batter_Celebrate;
    public Pitch pitch;
    public AudioSource crowdLoop, crowdNoise, dj;
    public Button buttonToShowScorecard;
    public WideSwapSides wideSwapSides;
    public SummaryBar card_Wicket;
    public PauseButton pauseButton;
    public Team battingTeam, bowlingTeam;
    public int matchUniqueId;
    /// <summary>
    /// Seconds spent in the -9000 state before NextInning runs; nothing in this class resets it.
    /// </summary>
    private float waitForInningClose = 3f;
    public Match.DifficultyMode difficulty;
    public bool practiceMode;
    /// <summary>
    /// Set when a ball ends and read by Update at the end of the pause; lastBallWide is cleared in
    /// GoToNextBall, and matchOver is never cleared in this class.
    /// </summary>
    private bool endOverFlag, wicketFallFlag, wicketFallFlag_Scorecard, lastBallWide, matchOver;
    /// <summary>
    /// Batter whose figures the wicket and celebration cards show; it is captured before the team's
    /// state moves on.
    /// </summary>
    private Batter outBatter;
    
    /// <summary>
    /// Read and cleared by Update once the countdown reaches 0; no code in this class sets them to
    /// true.
    /// </summary>
    public bool batterCelebrate_Century, batterCelebrate_HalfCentury;
    /// <summary>
    /// Ball count at which the last over end was handled, so the same count can end an over at most
    /// once.
    /// </summary>
    private int lastOverComplete;

    public bool isTutorialMode;

    public Tutorial tut;
    
    public Match debugMatch;

    public SetTeamsForMatch setTeams;

    public GameObject[] stadiumObjects;

    /// <summary>
    /// Starts the crowd loop when the scene loads, unless sound effects are muted.
    /// </summary>
    void Awake()
    {
        if (!SettingsOptions.IsSettingActive("MuteSFX"))
        {
            crowdLoop.Play();
        }
    }

    /// <summary>
    /// Prepares MatchData.match and must run before any ball is played. It either builds a practice
    /// match or uses the stored one, then sets the teams, innings and scene objects and saves. A
    /// new match gets its first inning here; a resumed one has its ball history padded to the saved
    /// count.
    /// </summary>
    public void Trigger()
    {
        // With no stored match, only practice or tutorial can continue; both of these also replace
        // any stored match with a fresh practice one.
        if (MatchData.match == null || practiceMode || isTutorialMode)
        {
            if (practiceMode || isTutorialMode)
            {
                // Practice is no tournament's match: the tournament in memory is let go (it stays in the profile) and no scenario's rules apply.
                TournamentData.saveData = null;
                PlayerData.currentTournamentType = PlayerData.TournamentType.Tournament;
                // Fixed teams passed to MasterList.GetTeam for every practice or tutorial match.
                int team1 = 23;
                int team2 = 36;
            Debug.Log("PRACTICE MATCH, PICKED: "+team1+" AND  "+team2);

                MatchData.match = new Match ("Practice Mode", new TournamentTeam (MasterList.GetTeam (team1).info), new TournamentTeam (MasterList.GetTeam (team2).info), 50, 0, 0, true, true, 1f, true);
                // Under the old end-of-match rule, a target of 1000 keeps runs alone from ending
                // the match; this matters for tutorials, because only practiceMode stops matchOver
                // being set.
                MatchData.match.chaseTarget = 1000; //practice mode no total
                MatchData.match.setDifficultyUnchangeable = true;
                debugMatch = MatchData.match;
            }
            else
            {
                // The scene load does not happen immediately, so this returns rather than run the
                // code below with a null match.
                UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
                return;
            }
        }

        // Teams are set first because the inning checks below compare against battingTeam.
        SetBattingBowlingTeams();
        if (!MatchData.match.isMatchStarted)
        {
            if (MatchData.match.innings == null || MatchData.match.innings.Count == 0) //no inning set, make a new one
            {
                MatchData.match.innings = new List<Inning>();
                Debug.Log("innings null so add one with batting: "+battingTeam.info.name);
                MatchData.match.innings.Add(new Inning(battingTeam.info, bowlingTeam.info));
            }
            Debug.Log("Match inning batting: "+MatchData.match.GetInning().teamBatting.name+" vs battingTeam info: "+battingTeam.info.name);
            // If the stored current inning has a different batting side from the chasing team, a
            // new inning for the chasing team is appended; tournaments whose name contains the
            // checked word skip this.
            if (MatchData.match.GetInning().teamBatting.ID != battingTeam.info.ID && !MatchData.match.tournamentName.Contains("Ashes"))
            {
                Debug.Log("Add new inning");
                MatchData.match.innings.Add(new Inning(battingTeam.info, bowlingTeam.info)); //add a new inning
            }
            teamScore.Reset(battingTeam.info);
            teamBowling.Reset(bowlingTeam.info);

            // On a fresh start the inning's stats are the source and are copied onto the match;
            // the resume branch below copies the other way.
            MatchData.match.chasingStats = MatchData.match.GetInning().chasingStats;
            MatchData.match.defendingStats = MatchData.match.GetInning().defendingStats;

            MatchData.match.isMatchStarted = true;

            // The ID is set in both branches because SetupGameObjectsAndStuff tags the starting XP
            // entry with it.
            SetMatchUniqueID();
            LogEventStartMatch();
            


        }
        else
        {
            SetMatchUniqueID();
            //we have an inning so we are in the middle of a match so setup from that!
            //something went wrong with creating the first inning maybe
            if (MatchData.match.innings == null)
            {
                MatchData.match.innings = new List<Inning>();
            }
            if (MatchData.match.innings.Count == 0)
            {
                MatchData.match.innings.Add(new Inning(battingTeam.info, bowlingTeam.info));
            }



            // The inning's history is treated as incomplete when it has no ball list, or fewer
            // recorded balls than the saved chasing stats say were bowled.
            var validInning = MatchData.match.GetInning().balls != null;

            if (validInning)
            {
                if(MatchData.match.GetInning().GetBallsBowled() < MatchData.match.chasingStats.ballsBowled) //not same ball amount, recreate the inning
                {
                    validInning = false;
                }
            }

            if(!validInning)
            {
                // Pads with blank BallData from the recorded count up to the saved count; for
                // example, 10 recorded and 14 saved adds 4 entries, and a null list counts from 0.
                for (int i = (MatchData.match.GetInning().balls == null) ? 0 : MatchData.match.GetInning().GetBallsBowled(); i < MatchData.match.chasingStats.ballsBowled; i++) //add ball history data
                    MatchData.match.GetInning().AddBallData(new BallData());
            }

            

            // On resume, the match's saved stats overwrite the inning's, because the match is the
            // object SaveCurrentMatchProgress last wrote.
            MatchData.match.GetInning().chasingStats = MatchData.match.chasingStats;
            MatchData.match.GetInning().defendingStats = MatchData.match.defendingStats;
        }

        // Scene setup runs after the inning exists because it reads the current striker and
        // chooses the opening bowler.
        SetupGameObjectsAndStuff ();
        teamScore.Reset(battingTeam.info);
        teamScore.UpdateUI();
        teamBowling.UpdateUI();

        // Stores the prepared or padded match before the first ball.
        SaveCurrentMatchProgress();
    }

    void SetBattingBowlingTeams()
    {
        // Instantiate clones the master list entry, so assigning info below changes only the
        // clone; the chasing side always bats here.
        battingTeam = Instantiate(MasterList.GetTeam(MatchData.match.chasing.team.ID));
        bowlingTeam = Instantiate(MasterList.GetTeam(MatchData.match.defending.team.ID));
        battingTeam.info = MatchData.match.chasing.team;
        bowlingTeam.info = MatchData.match.defending.team;
        Debug.Log("Chasing: "+battingTeam.info.name+" vs "+bowlingTeam.info.name);
    }

    /// <summary>
    /// Numbers a match one past the matchUnique of the most recent XP record, so 41 becomes 42.
    /// With no XP history, a random value from 0 to 1000 is used instead.
    /// </summary>
    void SetMatchUniqueID()
    {
        //setup now: matchUnique
        if (PlayerData.xpa.xp.Count > 0)
        {
            matchUniqueId = PlayerData.xpa.xp[PlayerData.xpa.xp.Count - 1].matchUnique + 1;
        }
        else
        {
            matchUniqueId = (int)(UnityEngine.Random.value * 1000);
        }
    }

    /// <summary>
    /// Sends the start details to Unity Analytics and, when its instance exists, to Google
    /// Analytics, which gets one event per value and then dispatches them at once.
    /// </summary>
    void LogEventStartMatch()
    {
        UnityAnalytics.CustomEvent("matchStart", new Dictionary<string, object>
        {
            {"playerTeam", MatchData.match.chasing.team.ID },
            {"opponentTeam", MatchData.match.defending.team.ID},
            {"overs", MatchData.match.overs},
            {"target", MatchData.match.chaseTarget},
            {"tournament", MatchData.match.tournamentName}

        });
        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogEvent("Match", "Started", "playerTeam",
                 MatchData.match.chasing.team.ID);
            GoogleAnalyticsV4.instance.LogEvent("Match", "Started", "opponentTeam",
                 MatchData.match.defending.team.ID);
            GoogleAnalyticsV4.instance.LogEvent("Match", "Started", "overs",
                MatchData.match.overs);
            GoogleAnalyticsV4.instance.LogEvent("Match", "Started", "target",
                MatchData.match.chaseTarget);
            GoogleAnalyticsV4.instance.LogEvent("Match", "Started", MatchData.match.tournamentName,
                1);

            GoogleAnalyticsV4.instance.DispatchHits();     	
        }
    }

    /// <summary>
    /// Called from Trigger to ready the scene for the first ball. It also starts a fresh XP ledger:
    /// accumulatedXP is replaced even for a resumed match, so entries held in it before a reload
    /// are dropped.
    /// </summary>
    void SetupGameObjectsAndStuff()
    {
        difficulty = MatchData.match.difficulty;
        // Ball type 0 keeps the ball's current colour; any other value is applied to the ball.
        if (MatchData.match.ballType != 0)
            currentBall.GetComponent<ChangeBallColour>().Change(MatchData.match.ballType);

        if (pauseButton)
            pauseButton.gameObject.SetActive(true);


        summaryBar.Reset();
        card_Wicket.Reset();
        camera.Reset();
        batter.Reset(this);
        fielderCaptain.Reset(batterMove.transform.position);
        fielderCaptain.ResetRotationFaceBatter(batterMove.transform.position);
        // The opening striker is marked as having faced before the first delivery.
        teamScore.GetBatter().hasFacedBall = true;
        bowler.NextBall();
        MatchData.match.accumulatedXP = new List<XPAccumulate>();
        // Starting XP follows the difficulty: 1, 2 or 3 points for Amateur, Professional or
        // Legend.
        int startMatchXP = 1;
        // Any mode not listed keeps 1 XP.
        switch (difficulty)
        {
            case Match.DifficultyMode.Amateur:
                startMatchXP = 1;
                break;
            case Match.DifficultyMode.Professional:
                startMatchXP = 2;
                break;
            case Match.DifficultyMode.Legend:
                startMatchXP = 3;
                break;
        }
        MatchData.match.accumulatedXP.Add(new XPAccumulate(startMatchXP, "Started match", matchUniqueId, 0));

        // Music is turned well down for play; NextInning passes -1 when the match ends.
        if(Boombox.Instance != null)
        {
            Boombox.Instance.SetVolume(.01f);
        }

        SetTimeBetweenBalls();
        teamBowling.ChooseNextBowler();
    }


    public void SetTimeBetweenBalls()
    {
    
    }


    /// <summary>
    /// Resets every per-ball object so the next delivery starts clean; in this class it is called
    /// from EndBall. References that are null-checked may be left unassigned in the scene, while
    /// the others must be set.
    /// </summary>
    public void GoToNextBall()
    {
        // Clearing the wide flag here means Update's wide branch runs only for the ball that set
        // it.
        lastBallWide = false;

        summaryBar.Reset();
        if (card_Wicket)
            card_Wicket.Reset();
        if (scoreboard)
            scoreboard.SetActive(true);
        camera.Reset();
        batter.Reset(this);
        teamScore.NextBall();
        teamBowling.NextBall();
        fielderCaptain.Reset(batterMove.transform.position);
        slowMo.Reset();
        batterMove.Reset();
        if (stumps)
            stumps.Reset();
        if (stumps2)
            stumps2.Reset();
        if (batter_WalkOut)
            batter_WalkOut.gameObject.SetActive(false);
        if (batterMove)
            batterMove.gameObject.SetActive(true);
        if (batter_Celebrate)
            batter_Celebrate.gameObject.SetActive(false);
        bowler.NextBall();

        pitch.Enable();

        if (tut)
            tut.Reset();

        // Wide markers follow the arm of the bowler about to bowl.
        if (wideSwapSides)
            wideSwapSides.SwapWides(teamBowling.GetBowler().GetCricketer().bowl_RightHanded);

        // Music is silenced and a new song is queued; PlayDJ, or the wicket path, raises the
        // volume again.
        if (dj != null)
        {
            dj.volume = 0;
            if(dj.GetComponent<DJSongMix>())
                dj.GetComponent<DJSongMix>().NewSong();
        }
    }

    public void BeginRunUp()
    {    
    }


    /// <summary>
    /// Closes the current ball: it restores real time, marks the ball dead, saves progress and
    /// moves the scene to the next ball.
    /// </summary>
    public void EndBall()
    {
        Time.timeScale = 1;
        ballStatus.SetBallState(BallStatus.BallState.Dead);
		SaveCurrentMatchProgress();
        GoToNextBall();
    }

	/// <summary>
	/// Copies the inning's stats onto the match, writes the match into its tournament slot or
	/// sequence, then calls SaveLoad.Save. Any exception is only logged, so a failed save never
	/// interrupts play.
	/// </summary>
	private void SaveCurrentMatchProgress(){
		try {
            MatchData.match.chasingStats = MatchData.match.GetInning().chasingStats;
            MatchData.match.defendingStats = MatchData.match.GetInning().defendingStats;

			if (PlayerData.currentTournamentType == PlayerData.TournamentType.Tournament) {
				if (TournamentData.saveData.tournament != null) {
					// The slot is chosen by the saved current group and match indexes, and the
					// live match replaces that entry.
					TournamentData.saveData.tournament.groups [TournamentData.saveData.currentGroup].matches [TournamentData.saveData.currentMatch] = MatchData.match;
					SaveLoad.Save ();
				}
			} else if (PlayerData.currentTournamentType == PlayerData.TournamentType.Sequence) {
				if (SeqData.sequence.LastPlayedMatch () != null) {
					SeqData.sequence.SaveMatchProgress(MatchData.match);
					//It's the Last Played match, so set it there
						SaveLoad.Save ();
				}
			}

		} catch(Exception e) {
            Debug.LogError(e.Message);
        }	
	}

    /// <summary>
    /// Records one delivery in the inning with the current striker, the shot angle and power, the
    /// bowler, the bowling side and the field setup.
    /// </summary>
    void AddBallData(BallData.BallResult result, int runsScored = 0)
    {
        MatchData.match.GetInning().AddBallData(new BallData(result, runsScored, teamScore.GetBatter(), batter.batShotAngle, batter.batterPower, 0, teamBowling.GetBowler(), 0, 0, 0, bowler.rightSideOfWicket, fielderCaptain.currentSetup, fielderCaptain.fieldingAlgorithmVersion));
        // Advances the in-game clock by one ball's share of a day: 90 overs per day adds 1/540 per
        // ball, so a full day's 540 balls add 1.0.
        MatchData.match.timeOfDay += 1f / (MatchData.match.oversPerDay * 6);
    }

    /// <summary>
    /// Presses the pause button when Unity reports a pause change while a match has started.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseButton != null && MatchData.match.isMatchStarted)
            pauseButton.ButtonPressed();
    }

    void PlayDJ()
    {
        dj.volume = SettingsOptions.IsSettingActive("MuteDJ") ? 0 : 1;
    }

    void PlayCrowdNoise()
    {
        if (!SettingsOptions.IsSettingActive("MuteSFX"))
        {
            crowdNoise.Play();
        }
        else
        {
            crowdNoise.Stop();
        }
    }

    /// <summary>
    /// Handles a dismissal only when no countdown is running, so a second report for the same ball
    /// is ignored. In practice mode the batter stays in and the ball is simply recorded as a
    /// wicket. Otherwise the batter is marked out, both teams advance a wicket, and the walk-off is
    /// flagged for Update.
    /// </summary>
    public void WicketFall(WicketType type, Cricketer secondaryWicketTaker)
    {
        if (currentWait < 0)
        {
            if (!practiceMode)
            {
                dj.volume = SettingsOptions.IsSettingActive("MuteDJ") ? 0 : 1;
                // Captured before NextWicket changes the team's state, so the wicket card in
                // Update shows the dismissed batter.
                outBatter = teamScore.GetBatter(); //save reference for card
                teamScore.GetBatter().Out(type, teamBowling.GetBowler().GetCricketer(), secondaryWicketTaker, this);
                teamScore.NextWicket();
                teamBowling.NextWicket();
                wicketFallFlag = true;
                // Progress is saved here, before AddBallData below records the ball itself.
                SaveCurrentMatchProgress();
            }
            ballStatus.SetBallState(BallStatus.BallState.Dead);
            AddBallData(BallData.BallResult.Wicket);
            // A wicket gets the longest pause, 1.25 times waitBetweenBalls.
            EndOfBall(waitBetweenBalls * 1.25f);
        }
    }

    /// <summary>
    /// Accepts 0 to 6 runs and ignores any other value, as well as any call made during a
    /// countdown. Boundaries get the full pause with music and crowd noise; other scores get 0.55
    /// of it.
    /// </summary>
    public void RunsScored(int runs)
    {
        if (runs < 0 || runs > 6)
            return;

        if (currentWait < 0)
        {
            // The striker is captured before scoring because the century and half-century cards in
            // Update show outBatter.
            outBatter = teamScore.GetBatter();
            teamScore.ScoreRuns(runs, ballStatus.GetBallState(), this);
            teamBowling.ScoreRuns(runs);
            ballStatus.SetBallState(BallStatus.BallState.Dead);
            AddBallData(BallData.BallResult.Runs, runs);

            if (runs == 4 || runs == 6)
            {
                summaryBar.DisplayText(runs.ToString(), SummaryBar.SummaryType.Boundaries);
                EndOfBall(waitBetweenBalls);
                PlayDJ();
                PlayCrowdNoise();
            }
            else
            {
                summaryBar.DisplayText(runs.ToString(), SummaryBar.SummaryType.Runs);
                EndOfBall(waitBetweenBalls * .55f);
            }
        }
    }

    /// <summary>
    /// Adds the runs to extras and to the bowler's figures. It sets lastBallWide before EndOfBall,
    /// so both teams' EndBall calls receive true, and Update ends the ball straight after the
    /// pause.
    /// </summary>
    public void WidesScored(int runs)
    {
        if (currentWait < 0)
        {
            teamScore.Extras(runs);
            teamBowling.ScoreRuns(runs);
            ballStatus.SetBallState(BallStatus.BallState.Dead);
            summaryBar.DisplayText("WIDE BALL", SummaryBar.SummaryType.Wides);
            AddBallData(BallData.BallResult.Wide, runs);
            lastBallWide = true;
            EndOfBall(waitBetweenBalls*.75f);
        }
    }

    /// <summary>
    /// Turns a fielding chase into runs: speed times time, minus 9, divided by 10, clamped to 0 to
    /// 3 and truncated. For example, speed 5 for 6 seconds gives (30 - 9) / 10 = 2.1, which is 2
    /// runs; any product under 19 gives 0.
    /// </summary>
    public void BallFielded(float fieldingTime, float fielderSpeed)
    {
        fielderCaptain.StopAllFielders();

        int runs = (int)Mathf.Clamp((fielderSpeed * fieldingTime - 9f) / 10f, 0, 3);
        // Runs count only while the ball is still in the HitBounced state; otherwise, or with zero
        // runs, the ball is a dot ball unless a countdown is already running.
        if (runs > 0 && ballStatus.GetBallState() == BallStatus.BallState.HitBounced)
            RunsScored(runs);
        else
        {
            if (currentWait < 0)
            {
                teamScore.BallMissed();
                AddBallData(BallData.BallResult.Dot);
                EndOfBall(waitBetweenBalls * .45f);
            }
        }
    }

    /// <summary>
    /// Starts the pause first, then checks for match end before over end so that CheckEndOfOver
    /// sees a matchOver set by this same ball; the teams receive EndBall last, with the wide flag.
    /// </summary>
    void EndOfBall(float waitPeriod)
    {
        CountdownNextBall(waitPeriod);
        CheckEndOfMatch();
        CheckEndOfOver();
        teamScore.EndBall(lastBallWide);
        teamBowling.EndBall(lastBallWide);
    }

    /// <summary>
    /// Sets the pause length; passing -1 ends any countdown at once and lets scoring calls through
    /// again.
    /// </summary>
    public void CountdownNextBall(float waitPeriod)
    {
        Time.timeScale = 1; //force ball to end in case batLineCheck script kills it // unsure why deactivting BatLinecheckScript not fixing but this is
        currentWait = waitPeriod;
    }

    /// <summary>
    /// Ends an over when the ball count is a positive multiple of six that has not yet been
    /// handled, and the innings has balls left. With 20 overs, 12 balls ends over 2, but 120 does
    /// not, leaving that case to the match-end check. endOverFlag then holds the bowler change
    /// until Update.
    /// </summary>
    void CheckEndOfOver()
    {
        if (
            !matchOver &&
            MatchData.match.GetInning().GetBallsBowled() % 6 == 0 && MatchData.match.GetInning().GetBallsBowled() > 3 &&
            lastOverComplete < MatchData.match.GetInning().GetBallsBowled() &&
            !endOverFlag &&
            MatchData.match.GetInning().GetBallsBowled() < MatchData.match.overs * 6 //overs don't complete until innings over
            )
        {
            teamScore.EndOver();
            teamBowling.EndOver();
            endOverFlag = true; //can't just change team at this point;
            fielderCaptain.RandomizeFieldSetup();
            Debug.LogWarning("END OF OVER");
            lastOverComplete = MatchData.match.GetInning().GetBallsBowled();
        }
    }

    //DEBUG
    public void Debug_TieMatch()
    {
        // Fills all but the last ball of the innings with 0-run deliveries, then scores whatever
        // leaves the total one short of the target; a target of 200 with 150 scored asks for 49.
        // RunsScored only accepts 0 to 6, so that last step scores only when 0 to 6 runs are
        // needed.
        for(int i = MatchData.match.GetInning().GetBallsBowled(); i<(MatchData.match.overs*6)-1; i++)
        {
            AddBallData(BallData.BallResult.Runs);
        }
        RunsScored((MatchData.match.chaseTarget-1) - MatchData.match.GetInning().chasingStats.CalculateTotalScore());
    }

    /// <summary>
    /// Results of the last CheckEndOfMatch, read by NextInning; lostMatch and wonMatch are assigned
    /// only on the conditions path and otherwise keep their earlier values.
    /// </summary>
    bool lostMatch;
    bool wonMatch;
    bool useOldSystem;

    /// <summary>
    /// Sets matchOver, outside practice mode, once the innings is finished. The scenario win and
    /// lose conditions decide when both lists are non-empty or all overs have been bowled.
    /// Otherwise the old rule ends the match at 10 wickets, after all overs, or when chaseTarget is
    /// reached.
    /// </summary>
    void CheckEndOfMatch()
    {
        useOldSystem = false;

        // && binds more tightly than ||, so once all overs have been bowled this block is entered
        // even when the condition lists are null; null lists then count as empty ones.
        if (MatchData.match.loseConditions != null && MatchData.match.winConditions != null ||
            MatchData.match.GetInning().GetBallsBowled() >= (MatchData.match.overs * 6))
        {
            // Both lists must be non-empty to judge by conditions; with an empty list and overs
            // still left, the old rule applies instead.
            if ((MatchData.match.loseConditions != null && MatchData.match.winConditions != null && MatchData.match.loseConditions.Get().Count > 0 && MatchData.match.winConditions.Get().Count > 0) ||
                 MatchData.match.GetInning().GetBallsBowled() >= (MatchData.match.overs * 6))
            {
                useOldSystem = false;

                lostMatch = MatchData.match.ConditionCheck(MatchData.match.loseConditions);
                wonMatch = MatchData.match.ConditionCheck(MatchData.match.winConditions);

                // Bowling the last ball ends the match even if no condition has been met.
                if (lostMatch || wonMatch || MatchData.match.GetInning().GetBallsBowled() >= (MatchData.match.overs * 6))
                {
                    if (!practiceMode)
                    {
                        matchOver = true;
                        Debug.LogWarning("MATCH OVER SET TO TRUE!");
                    }

                }

            }
            else
            {
                useOldSystem = true;
            }
        }
        else
        {
            useOldSystem = true;
        }

        if (useOldSystem)
        {
            // For example, with a target of 180, a total of 180 ends the match with balls still
            // left, and so does 179 with 10 wickets down.
            if (MatchData.match.GetInning().chasingStats.wicketsFallen >= 10 || MatchData.match.GetInning().GetBallsBowled() >= (MatchData.match.overs * 6) || MatchData.match.GetInning().chasingStats.CalculateTotalScore() >= MatchData.match.chaseTarget)
            {
                if (!practiceMode)
                {
                    matchOver = true;
                    Debug.LogWarning("MATCH OVER SET TO TRUE!");
                }
            }

        }
    }

    /// <summary>
    /// Closes the whole match rather than starting another inning. It settles the outcome, updates
    /// the player's running statistics, leaderboards, analytics and achievements, adds the match
    /// XP, backs up the save and loads the results scene. Update calls it after the -9000 close
    /// countdown.
    /// </summary>
    private void NextInning()
    {
        if(Boombox.Instance != null)
        {
            Boombox.Instance.SetVolume(-1);
        }
        
       
        //this is the new match outcome stuff
        MatchData.match.CompleteMatchOutcome(matchUniqueId, lostMatch, wonMatch, useOldSystem);

        PlayerData.SetLeaderboard(true, PlayerData.xpa.GetXP(), GPGStr.leaderboard_CWC_XP, (bool success) =>
        {
            //do nothing
        });
        //player stats            
        PlayerData.statistics.overallRuns += MatchData.match.GetInning().chasingStats.CalculateTotalScore();
        PlayerData.SetLeaderboard(true, PlayerData.statistics.overallRuns, GPGStr.leaderboard_Runs, (bool success) =>
        {
            //do nothing
        });
        // Progress toward the run milestone is overall runs divided by 10000, so 2500 runs passes
        // 0.25.
        PlayerData.SetAchievement(true, GPGStr.ach_Runmaker, ((double)PlayerData.statistics.overallRuns / 10000), (bool success) =>
        {
            //do nothing
        });

        PlayerData.statistics.matchesComplete++;
        PlayerData.SetLeaderboard(true, PlayerData.statistics.matchesComplete, GPGStr.leaderboard_Matches, (bool success) =>
        {
            //do nothing
        });

        PlayerData.statistics.overallWickets += MatchData.match.GetInning().chasingStats.wicketsFallen;
        // The average is computed only after more than 10 career wickets: 550 runs over 11 wickets
        // gives 50, while 10 or fewer wickets leaves it at 0.
        if (PlayerData.statistics.overallWickets > 10)
        {
            PlayerData.statistics.overallBattingAverage = (float)PlayerData.statistics.overallRuns / PlayerData.statistics.overallWickets;
        }
        else
        {
            PlayerData.statistics.overallBattingAverage = 0;
        }

        UnityAnalytics.CustomEvent("matchFinished", new Dictionary<string, object>
        {
            {"playerTeam", MatchData.match.chasing.team.ID },
            {"opponentTeam", MatchData.match.defending.team.ID},
            {"outcome", MatchData.match.outcome.ToString()},
            {"overs", MatchData.match.overs},
            {"target", MatchData.match.chaseTarget},
            {"tournament", MatchData.match.tournamentName},
            {"score", MatchData.match.GetInning().chasingStats.CalculateTotalScore()},
            {"wickets", MatchData.match.GetInning().chasingStats.wicketsFallen},
            {"balls", MatchData.match.GetInning().GetBallsBowled()}

        });
        
        if (GoogleAnalyticsV4.instance != null)
        {
            // Google Analytics events are grouped under Chased or Defended by outcome, and any
            // other outcome is logged as Tied.
            if (MatchData.match.outcome == Match.MatchOutcome.Chasing)
            {
                //GOOGLE ANALYTICS
                GoogleAnalyticsV4.instance.LogEvent("Match", "Chased", "playerTeam",
                     MatchData.match.chasing.team.ID);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Chased", "opponentTeam",
                     MatchData.match.defending.team.ID);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Chased", "overs",
                    MatchData.match.overs);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Chased", "target",
                    MatchData.match.chaseTarget);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Chased", "score",
                    MatchData.match.GetInning().chasingStats.CalculateTotalScore());
                GoogleAnalyticsV4.instance.LogEvent("Match", "Chased", "wickets",
                    MatchData.match.GetInning().chasingStats.wicketsFallen);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Chased", "balls",
                    MatchData.match.GetInning().GetBallsBowled());
            }
            else if (MatchData.match.outcome == Match.MatchOutcome.Defending)
            {
                GoogleAnalyticsV4.instance.LogEvent("Match", "Defended", "playerTeam",
                     MatchData.match.chasing.team.ID);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Defended", "opponentTeam",
                     MatchData.match.defending.team.ID);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Defended", "overs",
                    MatchData.match.overs);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Defended", "target",
                    MatchData.match.chaseTarget);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Defended", "score",
                    MatchData.match.GetInning().chasingStats.CalculateTotalScore());
                GoogleAnalyticsV4.instance.LogEvent("Match", "Defended", "wickets",
                    MatchData.match.GetInning().chasingStats.wicketsFallen);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Defended", "balls",
                    MatchData.match.GetInning().GetBallsBowled());
            }
            else
            {
                GoogleAnalyticsV4.instance.LogEvent("Match", "Tied", "playerTeam",
                     MatchData.match.chasing.team.ID);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Tied", "opponentTeam",
                     MatchData.match.defending.team.ID);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Tied", "overs",
                    MatchData.match.overs);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Tied", "target",
                    MatchData.match.chaseTarget);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Tied", "score",
                    MatchData.match.GetInning().chasingStats.CalculateTotalScore());
                GoogleAnalyticsV4.instance.LogEvent("Match", "Tied", "wickets",
                    MatchData.match.GetInning().chasingStats.wicketsFallen);
                GoogleAnalyticsV4.instance.LogEvent("Match", "Tied", "balls",
                    MatchData.match.GetInning().GetBallsBowled());
            }

            GoogleAnalyticsV4.instance.DispatchHits();     	
        }

        //achievements

        //First CWC Game Achievement (CWC 2015: Played 1 match)
        //Only log the achievement if the player hasn't logged the achievement before AND this is a CWC match
        PlayerData.SetAchievement(!PlayerData.ach.hasFinishedCWCMatch && MatchData.match.tournamentName == "Cricket World Championship 2015", GPGStr.ach_hasFinishedCWCMatch, 100, (bool success) =>
        {
            PlayerData.ach.hasFinishedCWCMatch = true;
            MatchData.match.accumulatedXP.Add(new XPAccumulate(25, "Achievements", matchUniqueId, 25));
        });


        // Asked for when the chasing innings finished with no wicket down, and only while the
        // profile flag is unset.
        PlayerData.SetAchievement(!PlayerData.ach.hasWonWithoutLosingWicket && MatchData.match.GetInning().chasingStats.wicketsFallen == 0, GPGStr.ach_hasWonWithoutLosingWicket, 100, (bool success) =>
        {
            PlayerData.ach.hasWonWithoutLosingWicket = true;
            MatchData.match.accumulatedXP.Add(new XPAccumulate(50, "Achievements", matchUniqueId, 15));
        });

        //if cwc mode, is the team added to a list, for globetrotter ach
        if (MatchData.match.tournamentName == "Cricket World Championship 2015")
        {
            Debug.LogWarning("Played CWC with " + PlayerData.ach.teamsUsedInCWC.Count + " teams so far!");
            Debug.LogWarning("Teams are: " + PlayerData.ach.teamsUsedInCWC.ToString());
            if (!PlayerData.ach.teamsUsedInCWC.Contains(MatchData.match.chasing.team.ID))//chasing team = always the player batting OR the player batting is always the CHASING team
            {
                // Each chasing team is counted once; playing again with the same team adds
                // nothing.
                PlayerData.ach.teamsUsedInCWC.Add(MatchData.match.chasing.team.ID);

                PlayGamesPlatform.Instance.IncrementAchievement(GPGStr.ach_Globetrotter, 1, (bool success) =>
                {
                    //unused
                });
                // The unlock is requested once 14 or more distinct teams are recorded, while the
                // increment above runs for every new team.
                PlayerData.SetAchievement(PlayerData.ach.teamsUsedInCWC.Count >= 14, GPGStr.ach_Globetrotter, 100, (bool success) =>
                {
                    MatchData.match.accumulatedXP.Add(new XPAccumulate(75, "Achievements", matchUniqueId, 30));
                });
            }

        }


        // The ledger, including any achievement bonuses from callbacks that have already run, is
        // consolidated and added to the profile's XP.
        PlayerData.xpa.AddToXP(PlayerData.xpa.ConsolidateXP(MatchData.match.accumulatedXP));

        SaveLoad.BackupSave();
        Application.LoadLevel("MatchEnd");
    }

    /// <summary>
    /// Only limited-overs matches penalise a wide, with one run; for other match types the call
    /// does nothing.
    /// </summary>
    public void WideBall()
    {
        if (MatchData.match.type == Match.MatchType.LimitedOvers)
            WidesScored(1);
    }

    /// <summary>
    /// Drives the pause between balls. A positive currentWait counts down to exactly 0, and at 0
    /// one pending action runs per frame in priority order: wicket walk-off, match over, scorecard,
    /// century, half-century, wide, over end, and finally the normal end of the ball.
    /// </summary>
    void Update()
    {
        if (currentWait > 0)
        {
            currentWait -= Time.deltaTime;
            // Clamping to 0 matters because the next branch tests for equality with 0.
            if (currentWait <= 0)
            {
                Debug.LogWarning("COUNTDOWN COMPLETE!");
                currentWait = 0;
            }
        }
        else if (currentWait == 0)
        {
            if (wicketFallFlag)
            {
                // Shows the out batter's card and walk-off, then restarts the countdown for six
                // pauses, so the card, which is shown for five, clears first.
                summaryBar.DisplayText("Out", SummaryBar.SummaryType.Wicket);
                batterMove.gameObject.SetActive(false);
                if (batter_WalkOut)
                {
                    batter_WalkOut.gameObject.SetActive(true);
                    batter_WalkOut.Trigger(outBatter);
                    camera.SwitchToOutWalk(batter_WalkOut.transform);
                }
               
                fielderCaptain.SetGatherPoint(bowler.transform); //gather around stumps or bowler when coming off!

                if (card_Wicket)
                {
                    // Card lines: first name, surname in capitals, score, balls faced, the catch
                    // text (c & when the catcher is also the bowler, c with the catcher's name
                    // otherwise, empty for other dismissals), the bowler, fours and sixes.
                    card_Wicket.DisplayTexts(new string[]{
                    outBatter.GetName(false,0), outBatter.GetName(false,1).ToUpper(), "" + outBatter.GetScore(), outBatter.ballsFaced +" balls",
                    (outBatter.howOut == WicketType.Caught) ? "c "+((outBatter.secondaryWicketTaker.id == outBatter.wicketTaker.id)?"& ": outBatter.secondaryWicketTaker.PrefName()) : string.Empty, "b " + outBatter.wicketTaker.PrefName(), outBatter.fours+ " Fours", outBatter.sixes + " Sixes"}, waitBetweenBalls*5);
                }

                CountdownNextBall(waitBetweenBalls*6);
                wicketFallFlag = false;

                //display the sconecard after the wicket has fallen and next button is active
                if (buttonToShowScorecard && MatchData.match.GetInning().chasingStats.wicketsFallen < 10)
                {
                    // The scorecard opens after the walk-off countdown, and only while fewer than
                    // 10 wickets have fallen.
                    wicketFallFlag_Scorecard = true;
                }
            }
            else if (matchOver)
            {
                // Moving to -9000 hands control to the waitForInningClose countdown at the bottom
                // of Update.
                currentWait = -9000f;
            }
            else if (wicketFallFlag_Scorecard)
            {
                summaryBar.summaryParent_Wickets.SetActive(false); //using this field to hide the card (known as card_Wicket) - it didn't seem to work unless I did this
                // Pauses through the PauseButton on this object, submits the scorecard button as
                // if it had been pressed, and then selects it.
                GetComponent<PauseButton>().ButtonPressed();

                PointerEventData ped = new PointerEventData(EventSystem.current);
                ExecuteEvents.Execute(buttonToShowScorecard.gameObject, ped, ExecuteEvents.submitHandler);
                buttonToShowScorecard.Select();


                wicketFallFlag = false;
                wicketFallFlag_Scorecard = false;
            }
            else if (batterCelebrate_Century)
            {
                // Celebrates with outBatter as captured in RunsScored, and the card stays for
                // twelve pauses; the countdown is set to -1 without calling EndBall, so this
                // branch does not start the next ball.
                PlayDJ();
                PlayCrowdNoise();
                summaryBar.DisplayText("Century", SummaryBar.SummaryType.Century);
                batterMove.gameObject.SetActive(false);

                if (batter_Celebrate)
                {
                    batter_Celebrate.gameObject.SetActive(true);
                    batter_Celebrate.Trigger(outBatter);
                    camera.SwitchToCelebrate();
                    camera.NewLook(batter_Celebrate.transform);
                }

                if (card_Wicket)
                {
                    card_Wicket.DisplayTexts(new string[]{
                    outBatter.GetName(false, 0), outBatter.GetName(false,1).ToUpper(), "" + outBatter.GetScore(), outBatter.ballsFaced +" balls",
                    "", "", outBatter.fours+ " Fours", outBatter.sixes + " Sixes"}, waitBetweenBalls*12);
                }

                CountdownNextBall(-1f);
                batterCelebrate_Century = false;
            }
            else if (batterCelebrate_HalfCentury)
            {
                // Works like the century branch, but the card stays for eight pauses.
                PlayDJ();
                PlayCrowdNoise();
                summaryBar.DisplayText("Half-Century", SummaryBar.SummaryType.HalfCentury);
                batterMove.gameObject.SetActive(false);

                if (batter_Celebrate)
                {
                    batter_Celebrate.gameObject.SetActive(true);
                    batter_Celebrate.Trigger(outBatter); //reuse outBatter variable because we aren't using the wicket stuff at this point so why not
                    camera.SwitchToCelebrate();
                    camera.NewLook(batter_Celebrate.transform);
                }

                if (card_Wicket)
                {
                    card_Wicket.DisplayTexts(new string[]{
                    outBatter.GetName(false, 0), outBatter.GetName(false,1).ToUpper(),  ""+ outBatter.GetScore(), outBatter.ballsFaced +" balls",
                    "", "", outBatter.fours+ " Fours", outBatter.sixes + " Sixes"}, waitBetweenBalls*8);
                }

                CountdownNextBall(-1f);
                batterCelebrate_HalfCentury = false;
            }
            else if (lastBallWide)
            {
                Debug.LogWarning("WIDE BALL!");
                // Leaves the countdown before ending the ball; GoToNextBall inside EndBall then
                // clears lastBallWide.
                currentWait = -1f;

                CheckEndBall();
            }
            else if (endOverFlag)
            {
                Debug.LogWarning("END OVER FLAG FLOWN!");
                // Over change: shows the next bowler's card, switches bowler and announces the new
                // over; like the celebrations, it sets -1 rather than ending the ball.
                bowler.bowlingDebug.SetCardData(teamBowling.GetNextBowler().GetCricketer());
                teamBowling.ChooseNextBowler();
                summaryBar.Reset();
                summaryBar.DisplayText("New Over", SummaryBar.SummaryType.NewOver);
                CountdownNextBall(-1f);
                endOverFlag = false;


                Debug.Log("Check if ads: "+MatchData.match.GetInning().GetBallsBowled() + "/" + ServerSettings.GetInt(ServerSettings.ADOVERMODULUS)*6 );
                // Shows an interstitial once enough matches have been completed and the ball count
                // is a multiple of the ad over interval times six; an interval of 2 shows one
                // after balls 12, 24 and so on.
                if (SCAdvertisement.Instance != null && PlayerData.statistics.matchesComplete > ServerSettings.GetInt(ServerSettings.MATCHESBEFOREADSINGAME) && (MatchData.match.GetInning().GetBallsBowled() % (ServerSettings.GetIntOne(ServerSettings.ADOVERMODULUS) * 6)) == 0)
                {
                    GoogleAnalyticsV4.instance.LogEvent("Ads", "Interstitial", "DuringMatch", 1);
                    SCAdvertisement.Instance.ShowInterstitial();
                }
            }
            else if (!summaryBar.isShowing && pauseButton.time.isRunning)
            {
                // The ordinary case: once the summary bar has gone and the pause timer is running,
                // the ball ends and the next one starts; until then it stays at 0 and rechecks
                // every frame.
                currentWait = -1f;
                CheckEndBall();
            }
        }
        else if (currentWait == -9000f)
        {
            // Three seconds after the match ends, the last ball is closed and NextInning settles
            // the match.
            waitForInningClose -= Time.deltaTime;

            if (waitForInningClose < 0)
            {
                CheckEndBall();
                NextInning();
            }
                      
        }

        //INPUT TEST
        if (Input.GetButtonDown("reset"))
        {
            // Pressing the reset input ends the current ball at any time, whatever the countdown
            // state.
            CheckEndBall();
        }

    }

    /// <summary>
    /// Shared path by which Update and the reset input end a ball.
    /// </summary>
    void CheckEndBall()
    {
        Debug.LogWarning("NEXT BALL");
        EndBall();
    }

    /// <summary>
    /// Cycles difficulty by integer value and wraps to 0 after the last enum value. Only this field
    /// and the label change, not MatchData.match, and SetupGameObjectsAndStuff overwrites the field
    /// from the match.
    /// </summary>
    public void ToggleDifficulty(Text t)
    {
        int next = (int)difficulty;
        next++;
        next %= Enum.GetValues(typeof(Match.DifficultyMode)).Length;
        difficulty = (Match.DifficultyMode)next;

        t.text = "DIFFICULTY: " + difficulty.ToString();
    }
}    
