/*
 * Runs a scripted batting tutorial as a state machine. When TeamsData raises OnLoadedData, Set
 * shows the intro, turns on the referee's tutorial mode and gives the bowler and batter fixed
 * values. Each frame, Update moves to a tap step once the batter starts slowing time, then to the
 * next ball once the batter hits. After each hit it sets ballDone, so nothing advances until Reset
 * is called for the next ball. After the tap-hold ball it counts hits up to shotsToCompleteTotal,
 * then adds 50 credits, saves, sets playedTutorial and shows the exit screen.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{
    public enum TutorialState
    {
        Intro,
        FirstBall,
        FirstBallTap,
        SecondBall,
        SecondBallTap,
        ThirdBall,
        ThirdBallTapHold,
        HitShotCount,
        Exit
    }

    public TutorialState state;

    public GameObject introScreen;
    public GameObject firstBallTap;
    public GameObject secondBallTap;
    public GameObject thirdBallTapHold;
    public GameObject hitShotCounter;
    public Text hitShotText;
    public GameObject exitScreen;

    public BatHit batter;
    public Bowl bowler;
    public MatchReferee referee;

    /// <summary>
    /// Set once a ball's result has been handled; Update then does nothing until Reset clears it,
    /// so a single hit advances the state only once.
    /// </summary>
    private bool ballDone;
    private int shotsHit;
    private float startTime;
    /// <summary>
    /// Latched by TriggerSlowDown so a slow-down seen outside Update still advances the Ball
    /// states; Reset clears it.
    /// </summary>
    private bool hasSlowed;
    /// <summary>
    /// With 3, the counter reads "Hit 3 shots", then "Hit 2 shots" and "Hit 1 shots", and the third
    /// hit replaces the text with "SUCCESS!".
    /// </summary>
    private int shotsToCompleteTotal = 3;

    void OnEnable()
    {
        // While enabled, Set runs every time TeamsData finishes loading; OnDisable removes the
        // handler.
        TeamsData.OnLoadedData += Set;
    }

    void OnDisable()
    {
        TeamsData.OnLoadedData -= Set;
    }

    /// <summary>
    /// Fixes the batter's timing, aggression, power values and left-handed stance so every run of
    /// the tutorial plays the same; startTime is the base for all analytics timings.
    /// </summary>
    private void Set()
    {
        introScreen.SetActive(true);
        referee.isTutorialMode = true;

        bowler.AIAimThrow(1, 1);
        bowler.SwitchHand();

        startTime = Time.realtimeSinceStartup;

        batter.batterTiming = 1;
        batter.batterAggro = 1.4f;
        batter.powerSensitivity = 52;
        batter.powerBarStartVal = 0.9f;
        batter.currentlyTryingShot = false;
        batter.leftHanded = true;
        batter.SwitchBatterHand();
    }

    /// <summary>
    /// Gets ready for the next ball: marks the ball dead, clears the per-ball flags, swaps the
    /// bowler's side and aims the throw for the current state. Intro, HitShotCount and Exit get no
    /// new AIAimThrow call.
    /// </summary>
    public void Reset()
    {
        referee.ballStatus.SetBallState(BallStatus.BallState.Dead);
        ballDone = false;
        hasSlowed = false;

        bowler.SwitchSide();
        bowler.ChooseSide(false);

        switch (state)
        {
            case TutorialState.FirstBall:
                bowler.AIAimThrow(0, 0);
                break;
            case TutorialState.FirstBallTap:
                bowler.AIAimThrow(6, -1);
                break;
            case TutorialState.SecondBall:
                bowler.AIAimThrow(6, -1);
                break;
            case TutorialState.SecondBallTap:
                bowler.AIAimThrow(6, -1);
                break;
            case TutorialState.ThirdBall:
                bowler.AIAimThrow(-1, -1);
                break;
            case TutorialState.ThirdBallTapHold:
                bowler.AIAimThrow(-1, -1);
                break;
        }
    }

    void Update()
    {
        // The ball has been resolved; wait for Reset before reacting again.
        if (ballDone)
            return;

        // Byes are counted as a bowled ball during the tutorial
        if (referee.ballStatus.state == BallStatus.BallState.Byes)
            referee.ballStatus.state = BallStatus.BallState.Bowled;

        switch (state)
        {
            case TutorialState.FirstBall:
                // hasSlowed covers a TriggerSlowDown call that came between frames.
                if (batter.isSlowingDownTime || hasSlowed)
                {
                    state = TutorialState.FirstBallTap;
                    firstBallTap.SetActive(true);
                }
                break;
            case TutorialState.FirstBallTap:
                if (batter.hasHitBall)
                {
                    state = TutorialState.SecondBall;
                    bowler.AIAimThrow(6, -1);
                    firstBallTap.SetActive(false);
                    ballDone = true;

                    // Elapsed real seconds since Set, cut down to a long; for example, 12.8 s logs
                    // 12.
                    if (GoogleAnalyticsV4.instance != null)
                        GoogleAnalyticsV4.instance.LogEvent("Tutorial", "Tap1", "Time", (long)(Time.realtimeSinceStartup - startTime));
                }
                break;
            case TutorialState.SecondBall:
                if (batter.isSlowingDownTime || hasSlowed)
                {
                    state = TutorialState.SecondBallTap;
                    bowler.AIAimThrow(6, -1);
                    secondBallTap.SetActive(true);
                }
                break;
            case TutorialState.SecondBallTap:
                if (batter.hasHitBall)
                {
                    state = TutorialState.ThirdBall;
                    bowler.AIAimThrow(0, -1);
                    secondBallTap.SetActive(false);
                    ballDone = true;

                    if (GoogleAnalyticsV4.instance != null)
                        GoogleAnalyticsV4.instance.LogEvent("Tutorial", "Tap2", "Time", (long)(Time.realtimeSinceStartup - startTime));
                }
                break;
            case TutorialState.ThirdBall:
                if (batter.isSlowingDownTime || hasSlowed)
                {
                    state = TutorialState.ThirdBallTapHold;
                    thirdBallTapHold.SetActive(true);
                }
                break;
            case TutorialState.ThirdBallTapHold:
                if (batter.hasHitBall)
                {
                    state = TutorialState.HitShotCount;
                    thirdBallTapHold.SetActive(false);
                    hitShotCounter.SetActive(true);
                    shotsHit = 0;
                    hitShotText.text = "Hit " + (shotsToCompleteTotal - shotsHit) + " shots";
                    // The referee's tutorial mode is off for the counted shots.
                    referee.isTutorialMode = false;
                    ballDone = true;

                    if (GoogleAnalyticsV4.instance != null)
                        GoogleAnalyticsV4.instance.LogEvent("Tutorial", "Tap3", "Time", (long)(Time.realtimeSinceStartup - startTime));
                }
                break;
            case TutorialState.HitShotCount:
                // Any hit counts here; ballDone keeps a hit from counting twice, so Reset must run
                // between shots.
                if (batter.hasHitBall)
                {
                    shotsHit++;
                    hitShotText.text = "Hit " + (shotsToCompleteTotal - shotsHit) + " shots";

                    if (shotsHit >= shotsToCompleteTotal)
                    {
                        hitShotText.text = "SUCCESS!";

                        // Reward for finishing the tutorial
                        SaveLoad.Load();
                        Debug.Log("Credits in account = " + PlayerData.credits);
                        PlayerData.credits += 50;
                        Debug.Log("Credits in account = " + PlayerData.credits);
                        SaveLoad.Save();

                        state = TutorialState.Exit;
                        PlayerPrefs.SetInt("playedTutorial", 1);
                        exitScreen.SetActive(true);

                        Debug.LogWarning("TUTORIAL COMPLETE");

                        if (GoogleAnalyticsV4.instance != null)
                            GoogleAnalyticsV4.instance.LogEvent("Tutorial", "Complete", "Time", (long)(Time.realtimeSinceStartup - startTime));
                    }

                    ballDone = true;
                }
                break;
        }
    }

    /// <summary>
    /// Only takes effect while the current ball is active; once ballDone is set the call is
    /// ignored, and Reset clears the flag anyway.
    /// </summary>
    public void TriggerSlowDown()
    {
        if (!ballDone)
            hasSlowed = true;
    }

    /// <summary>
    /// Parses the last character of the object's name as a digit, so "Step2" selects FirstBall.
    /// Only 2 changes the state. A name that doesn't end in a digit makes int.Parse throw.
    /// </summary>
    public void SetState(GameObject g)
    {
        int stateID = int.Parse(g.name.Substring(g.name.Length - 1));

        if (stateID == 2)
            state = TutorialState.FirstBall;
    }

    /// <summary>
    /// Sets the state directly; Update reacts to it on the next frame.
    /// </summary>
    public void SetState(TutorialState s)
    {
        state = s;
    }
}
