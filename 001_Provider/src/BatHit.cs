/*
 * Drives the batter one delivery at a time: Reset, called with the match referee for each ball,
 * restores the pose, aim UI and flags and loads the current batter's stats, and most of Update is
 * skipped until it has run because it needs _referee. Each frame, either player input or
 * AIPlayBall charges power with HoldDown, sets a direction with AimShot and releases with LetGo,
 * which starts BatSwing. The swing enables this object's trigger collider, which ShotAnimation
 * places at a hit spot, for swingTime. If the ball touches that trigger during the swing, HitBall
 * turns power, height, timing distance and difficulty into a velocity change and points the camera
 * at the ball. The flags swinging, triedShot, hasHitBall, haveAimed and currentlyTryingShot carry
 * state between these steps. On Amateur, the same timing measure also slows game time as the ball
 * nears.
 */
using UnityEngine;
using UnityEngine.UI;

public class BatHit : MonoBehaviour
{
    /// <summary>
    /// Multiplies the time added to shotButtonDownTime on each HoldDown frame, so a lower value
    /// makes power charge more slowly.
    /// </summary>
    public float powerSensitivity = 0.5f; // default value , changed by power gestures
    /// <summary>
    /// Lower clamp of GetPower, so even a quick tap releases with at least this much power.
    /// </summary>
    public float powerBarStartVal = 0.5f;
    /// <summary>
    /// Scales shotPower in BatSwing as power × powerMax × batterPower/100; for example, 0.5 × 70 ×
    /// 0.8 = 28 before HitBall adjusts it.
    /// </summary>
    public float powerMax = 70f;

    /// <summary>
    /// Set by HitBall and checked in OnTriggerStay, so one swing can strike the ball only once;
    /// Reset clears it.
    /// </summary>
    public bool hasHitBall;
    public Transform batAim;

    public Vector3 aimDir;
    public Animation anims;

    public GameObject powerIndicator;
    public Material powerIndicatorFullPowerMat;
    private Material powerIndicatorNormalMat;

    public TextMesh confidencePercentUI;

    /// <summary>
    /// Batter stats on a 0–100 scale, used as multipliers after dividing by 100; Reset overwrites
    /// them from the current batter.
    /// </summary>
    public float batterConfidence = 100f;
    public float batterPower = 100f;
    public float batterAggro = 100f;
    public float batterTiming = 100f;

    /// <summary>
    /// Base swing duration, divided by batterTiming/100 in BatSwing; with timing 50 the swing lasts
    /// 0.7 on the TimeEvolution clock.
    /// </summary>
    private float batSwingLength = 0.35f;

    private float shotPower = 1f;

    /// <summary>
    /// Last value from GetShotError; BatSwing reads it before the next hit, so shot height uses the
    /// previous contact's value, or 1 before any hit.
    /// </summary>
    private float curShotError = 1f;

    private string chosenShot = "Straight";

    /// <summary>
    /// Stats card shown only on Professional and Legend, placed by camera angle in Reset and hidden
    /// when a swing starts.
    /// </summary>
    public SetPlayerStatsCard battingDebug;
    public Transform[] debugPositions;

    public GameObject shotPoint;
    public GameObject powerBarGameObject;
    public Text shotPointPower;
    public LineRenderer lineRenderer;

    public Image shotProgressBar_UI;

    public bool leftHanded = true;

    public Transform hitSpotParent;
    /// <summary>
    /// Index 0 is Cover, 1 is Sweep, 2 is Straight and 3 is a narrower straight band; ShotAnimation
    /// moves this collider onto one of them.
    /// </summary>
    public Transform[] hitSpots;

    public BallStatus ballStatus;

    public Collider ground;

    public CameraCricket camera;
    public TimeEvolutionManager timeManager;
    public AudioSource[] shotSounds;

    public GameObject timingIndicator;

    public bool userControlled;

    public float timeToResetAfterShot = 5f;

    /// <summary>
    /// Set while charging or releasing; AimShot changes the aim only while this is true.
    /// </summary>
    public bool currentlyTryingShot;

    private Rigidbody _ball;
    /// <summary>
    /// Becomes true when a swing ends and blocks further aiming or charging until Reset; it also
    /// gates the next-ball countdown.
    /// </summary>
    private bool triedShot;
    private float swingTime;
    private bool swinging;
    private float shotHeight;
    private float shotButtonDownTime;
    /// <summary>
    /// Only a mouse release more than ten frames after Reset can start a swing, so a release in
    /// those first frames is ignored.
    /// </summary>
    private int framesSinceReset;
    private Vector3 animatePosition_Start;
    private MatchReferee _referee;
    private Vector3 aimSize_Start;

    public float batShotAngle;
    private bool haveAimed;
    private float powerShowVal;
    public bool netsPractice;
    private float nextBallTimer;
    private bool showConfidenceMeter;

    /// <summary>
    /// Thresholds on the same distance/timing measure used in Update, with one set per difficulty;
    /// AISetup copies the matching set into the _used fields.
    /// </summary>
    public float ai_howCloseToPlay = 5f;
    public float ai_howCloseToHit = 0.3f;
    public float ai_howCloseToFinish = 0.1f;

    public float ai_howCloseToPlay2 = 15f;
    public float ai_howCloseToHit2 = 1f;
    public float ai_howCloseToFinish2 = 0.25f;

    public float ai_howCloseToPlay3 = 18f;
    public float ai_howCloseToHit3 = 0.1f;
    public float ai_howCloseToFinish3 = 0.25f;

    private float ai_howCloseToPlay_used = 6f;
    private float ai_howCloseToHit_used = 3f;
    private float ai_howCloseToFinish_used = 0.25f;

    public bool isSlowingDownTime;

    /// <summary>
    /// The AI's timing measure from the previous frame; if the measure is now larger, the ball is
    /// moving away and the AI releases.
    /// </summary>
    private float prevClose;
    /// <summary>
    /// Set by BatSwing and not cleared by Reset, so before the next swing CalculateShotTiming still
    /// applies the previous ball's power-shot penalty.
    /// </summary>
    private bool currentPowerShot;
    /// <summary>
    /// Squared ball distance divided by the timing window and scaled by 0.01; smaller means closer
    /// to the hitting moment.
    /// </summary>
    private float timingColour;

    /// <summary>
    /// Caches the original indicator material, model position and indicator scale that Reset and
    /// HoldDown restore or build on.
    /// </summary>
    void Start()
    {
        anims.CrossFade("Ready");
        batterConfidence = 0f;

        powerIndicatorNormalMat = powerIndicator.GetComponent<Renderer>().sharedMaterial;
        animatePosition_Start = anims.transform.localPosition;
        aimSize_Start = powerIndicator.transform.localScale;
    }

    /// <summary>
    /// Prepares the batter for a new ball; it must run before Update does any batting work because
    /// it sets _referee and _ball.
    /// </summary>
    public void Reset(MatchReferee referee)
    {
        hasHitBall = false;
        swinging = false;
        haveAimed = false;
        triedShot = false;

        Debug.Log("BATTER reset");

        gameObject.GetComponent<Collider>().enabled = false;
        powerIndicator.SetActive(false);
        shotPoint.SetActive(false);
        powerBarGameObject.SetActive(false);
        lineRenderer.SetPosition(1, batAim.position);
        powerIndicator.transform.localScale = aimSize_Start;
        anims.CrossFade("Ready");
        anims.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));


        netsPractice = referee.practiceMode;

        // In nets practice or the tutorial, handedness keeps its current value, which
        // SwitchBatterHand can toggle.
        if (!netsPractice && !referee.isTutorialMode)
        {
            leftHanded = !referee.teamScore.GetBatter().GetCricketer().bat_RightHanded;
        }

        // Left-handers mirror the model with a negative z scale and the hit spots with a negative
        // x scale, and the model is shifted 1.34 along local x.
        if (leftHanded)
        {
            anims.gameObject.transform.localScale = new Vector3(1f, 1f, -1f);
            hitSpotParent.localScale = new Vector3(-1f, 1f, 1f);
            anims.gameObject.transform.localPosition = animatePosition_Start - new Vector3(1.34f, 0f, 0f);
        }
        else
        {
            anims.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
            hitSpotParent.localScale = new Vector3(1f, 1f, 1f);
            anims.gameObject.transform.localPosition = animatePosition_Start;
        }

        batAim.gameObject.transform.position = anims.gameObject.transform.position;


        shotButtonDownTime = 0;
        currentlyTryingShot = false;
        triedShot = false;
        framesSinceReset = 0;

        batterPower = referee.teamScore.GetBatter().GetCricketer().bat_skillShotPower;
        batterAggro = referee.teamScore.GetBatter().GetCricketer().bat_skillAggression;
        batterTiming = referee.teamScore.GetBatter().GetCricketer().bat_skillShotTiming;

        // Only these two modes use the batter's real confidence; the others fix it at 100, so the
        // confidence/100 factor in HitBall is 1.
        if (referee.difficulty == Match.DifficultyMode.Legend || referee.difficulty == Match.DifficultyMode.Professional)
        {
            batterConfidence = referee.teamScore.GetBatter().confidence;
            battingDebug.SetCardData(referee.teamScore.GetBatter().GetCricketer());
            battingDebug.gameObject.SetActive(true);
            

            if (confidencePercentUI != null)
            {
                confidencePercentUI.text = Mathf.FloorToInt(batterConfidence) + "%";
                confidencePercentUI.color = Cricketer.GetStatColor(Mathf.FloorToInt(batterConfidence));
            }

            showConfidenceMeter = true;
        }
        else
        {
            showConfidenceMeter = false;
            batterConfidence = 100f;
        }

        // Other camera angles leave the card where it already is.
        switch (camera.angle)
        {
            case CameraCricket.CameraAngle.TVStyle:
                battingDebug.transform.position = debugPositions[0].position;
                battingDebug.transform.rotation = debugPositions[0].rotation;
                battingDebug.transform.localScale = debugPositions[0].localScale;
                break;
            case CameraCricket.CameraAngle.BehindBatter:
                battingDebug.transform.position = debugPositions[1].position;
                battingDebug.transform.rotation = debugPositions[1].rotation;
                battingDebug.transform.localScale = debugPositions[1].localScale;
                break;

            default:
                break;
        }

        _referee = referee;
        _ball = referee.currentBall.GetComponent<Rigidbody>();

        if (_referee.difficulty == Match.DifficultyMode.Amateur)
        {
            timingIndicator.SetActive(true);
        }
        else
        {
            timingIndicator.SetActive(false);
        }

        // The aim starts at -0.99 degrees, which falls in no shot band for either hand, so a
        // release before AimShot runs produces no shot outside the tutorial.
        batShotAngle = -0.99f;

        lineRenderer.SetPosition(0, batAim.position);
        lineRenderer.SetPosition(1, batAim.position);

        AISetup();
    }

    /// <summary>
    /// Modes without a case keep the previous thresholds, which start at 6, 3 and 0.25.
    /// </summary>
    private void AISetup()
    {
        switch (_referee.difficulty)
        {
            case Match.DifficultyMode.Amateur:
                ai_howCloseToPlay_used = ai_howCloseToPlay;
                ai_howCloseToHit_used = ai_howCloseToHit;
                ai_howCloseToFinish_used = ai_howCloseToFinish;
                break;
            case Match.DifficultyMode.Professional:
                ai_howCloseToPlay_used = ai_howCloseToPlay2;
                ai_howCloseToHit_used = ai_howCloseToHit2;
                ai_howCloseToFinish_used = ai_howCloseToFinish2;
                break;
            case Match.DifficultyMode.Legend:
                ai_howCloseToPlay_used = ai_howCloseToPlay3;
                ai_howCloseToHit_used = ai_howCloseToHit3;
                ai_howCloseToFinish_used = ai_howCloseToFinish3;
                break;
            default:
                break;
        }
    }

    void Update()
    {
        framesSinceReset++;

        if (_referee != null)
        {
            // Offset from the batter to the ball, shifted 0.85 along z.
            var ballDist = _ball.transform.position - transform.position - new Vector3(0f, 0f, 0.85f);
            // Example: on Amateur with timing 100 the window is 0.7, so a ball 2 units away gives
            // 4 / 0.701 × 0.01 ≈ 0.057, and a ball 10 units away gives ≈ 1.43.
            timingColour = (ballDist.sqrMagnitude / (CalculateShotTiming() + 0.001f)) * 0.01f;

            if(!_referee.isTutorialMode)
            {
                if (swinging)
                {
                    KeepSwinging();
                }
                else if (!triedShot)
                {
                    if (userControlled)
                    {
                        AimShot();
                        PressShotButton();
                    }
                    else
                    {
                        AIPlayBall();
                    }
                }

                // In nets, only a ball that was hit and whose swing has finished starts the
                // countdown that HitBall set; a miss does not advance.
                if(triedShot&&!swinging&&hasHitBall&&netsPractice)
                {
                    nextBallTimer -= Time.deltaTime;
                    if (nextBallTimer <= 0f)
                    {
                        _referee.GoToNextBall();
                    }
                }
            }
            else
            {
                // The tutorial advances after any finished swing, hit or miss, using
                // nextBallTimer, which HitBall refills only in nets practice.
                if (triedShot && !swinging)
                {
                    nextBallTimer -= Time.deltaTime;
                    if (nextBallTimer <= 0f)
                    {
                        _referee.GoToNextBall();
                    }
                }

                // The tutorial accepts aiming and charging only once the timing measure is below
                // 0.5, and keeps a started swing running.
                if (timingColour < 0.5f || swinging)
                {
                    if (swinging)
                    {
                        KeepSwinging();
                    }
                    else if (!triedShot)
                    {
                        AimShot();
                        PressShotButton();
                    }
                }
            }
        }

        // Update ball timing indicator
        if (_referee && _ball)
        {
            if (_referee.difficulty == Match.DifficultyMode.Amateur)
            {
                // When the ball is still far away, the indicator becomes fully transparent and
                // normal speed is restored if the time manager is running.
                if (timingColour > 0.28f)
                {
                    timingColour = 1f;

                    if (timeManager.isRunning)
                    {
                        Time.timeScale = 1f;
                    }

                    isSlowingDownTime = false;
                }
                else if (!swinging && !triedShot)
                {
                    isSlowingDownTime = true;

                    if (_referee.isTutorialMode && timingColour < 0.3f)
                    {
                        // SLOW MOTION!
                        Time.timeScale = 0.005f;

                        if (_referee.tut != null)
                        {
                            _referee.tut.TriggerSlowDown();
                        }
                    } 
                    else if (timeManager.isRunning)
                    {
                        Time.timeScale = Mathf.Lerp(Time.timeScale, 0.3f, 0.6f);
                    }
                }
                else if(timeManager.isRunning)
                {
                    Time.timeScale = 1f;
                }

                // Alpha is 1 − timingColour, floored at 0; at 0.057 it is about 0.94. Because this
                // writes to sharedMaterial, every renderer using that material changes.
                timingIndicator.GetComponent<Renderer>().sharedMaterial.color = new Color(0f, 1f, 0f, Mathf.Max(0f, (1f - timingColour)));
                timingIndicator.transform.position = _ball.transform.position;
            }
            else
            {
                isSlowingDownTime = false;
            }
        }
        else
        {
            isSlowingDownTime = false;
        }
    }

    /// <summary>
    /// Counts the swing down on the TimeEvolution clock and ends it on the first frame where
    /// swingTime is already at or below zero.
    /// </summary>
    private void KeepSwinging()
    {
        if (swingTime <= 0f)
        {
            StopSwinging();
        }
        else
        {
            swingTime -= TimeEvolution.deltaTime;
        }
    }

    /// <summary>
    /// Disables the trigger so the ball can no longer be struck, and sets triedShot so no new
    /// attempt starts until Reset.
    /// </summary>
    private void StopSwinging()
    {
        swinging = false;
        GetComponent<Collider>().enabled = false;
        currentlyTryingShot = false;
        triedShot = true;

        haveAimed = false;

        shotPoint.SetActive(false);
        powerBarGameObject.SetActive(false);
        lineRenderer.SetPosition(1, batAim.position);

        powerShowVal = 0f;

        if (Time.timeScale != 1f && timeManager.isRunning)
        {
            Time.timeScale = 1f;
        }
    }

    private void PressShotButton()
    {
        // Releasing the Shot button always triggers a swing, while a mouse release needs more than
        // ten frames since Reset and the ball in the Bowled state.
        if (Input.GetButtonUp("Shot") || (Input.GetMouseButtonUp(0) && framesSinceReset > 10 && ballStatus.GetBallState() == BallStatus.BallState.Bowled))
        {
            LetGo();
        }
        else if ((Input.GetButton("Shot")||Input.GetMouseButton(0)))
        {
            // Charging happens only while the ball is in the Bowled state.
            if (ballStatus.GetBallState() == BallStatus.BallState.Bowled)
            {
                HoldDown();
            }
        }
    }

    /// <summary>
    /// The release is a power shot if the Power button is held or the charge has reached 1; the
    /// current power is passed on as buttonDownTime.
    /// </summary>
    private void LetGo()
    {
            currentlyTryingShot = true;
            haveAimed = true;

            Debug.Log("Let go");
            BatSwing(Input.GetButton("Power") || GetPower() >= 1f, GetPower());
    }

    /// <summary>
    /// Charges the shot and updates the indicator, bar and percentage text each frame the button is
    /// held.
    /// </summary>
    private void HoldDown()
    {
        currentlyTryingShot = true;
        shotButtonDownTime += TimeEvolution.deltaTime * powerSensitivity;

        //Button not released, charge the strike
        powerIndicator.transform.localScale = aimSize_Start + 25f * new Vector3(powerShowVal, 0f, powerShowVal);

        if (GetPower() >= 1f)
        {
            powerIndicator.GetComponent<Renderer>().sharedMaterial = powerIndicatorFullPowerMat;
        }
        else
        {
            powerIndicator.GetComponent<Renderer>().sharedMaterial = powerIndicatorNormalMat;
        }

        powerIndicator.SetActive(true);
        powerBarGameObject.SetActive(true);

        // Eases the displayed power 9% of the way toward the real power each frame, so the bar
        // lags the charge.
        powerShowVal = Mathf.Lerp(powerShowVal, GetPower(), 0.09f);
        shotPointPower.text = (powerShowVal * 100f).ToString("00") + "%";
        shotProgressBar_UI.rectTransform.sizeDelta = new Vector2(3 * powerShowVal, shotProgressBar_UI.rectTransform.sizeDelta.y);
    }

    /// <summary>
    /// Uses the same timing measure as Update. On Amateur, with defaults 5, 0.3 and 0.1, the AI
    /// charges once the measure is below 0.3 and releases below 0.1 or as soon as it starts to
    /// rise.
    /// </summary>
    private void AIPlayBall()
    {
        var ballDist = _ball.transform.position - transform.position - new Vector3(0f, 0f, 0.85f);
        var timing = (ballDist.sqrMagnitude / (CalculateShotTiming() + 0.001f)) * 0.01f;

        // Both thresholds must be beaten, so the smaller of the two decides when the AI starts
        // acting.
        if (timing < ai_howCloseToPlay_used && timing < ai_howCloseToHit_used)
        {
            if ((timing < ai_howCloseToFinish_used || prevClose < timing) && haveAimed)
            {
                LetGo();
            }
            else
            {
                // HoldDown runs first because it sets currentlyTryingShot, which AimShot needs
                // before it will aim in the same frame.
                HoldDown();
                AimShot();
            }
        }

        // Updated every frame, even when the AI does nothing, so the rising check compares
        // consecutive frames.
        prevClose = timing;
        
    }

    /// <summary>
    /// Example: aggression 60 gives 2.0 and power 80 gives 0.8, so a hold of 0.4 yields 0.64; with
    /// both at 100, full power comes at about 0.417, roughly 0.83 seconds held at sensitivity 0.5.
    /// </summary>
    private float GetPower()
    {
        var aggroPowerMod = 1.4f + (batterAggro/100f);
        return Mathf.Clamp(shotButtonDownTime * aggroPowerMod * (batterPower/100f), powerBarStartVal, 1f);
    }

    /// <summary>
    /// Aims only during an attempt; on Legend the direction is set once per attempt, while other
    /// modes keep updating it every frame until release.
    /// </summary>
    private void AimShot()
    {
        if (_referee != null)
        {
            if (currentlyTryingShot &&
                ((!haveAimed && _referee.difficulty == Match.DifficultyMode.Legend) || (_referee.difficulty != Match.DifficultyMode.Legend)))
            {
                batShotAngle = 0f;

                // User control shot aiming
                if (userControlled)
                {
                    // Keyboard axes are turned into a direction relative to the main camera; the
                    // result is normalized without flattening.
                    if (Input.GetAxis("Horizontal") != 0f || Input.GetAxis("Vertical") != 0f)
                    {
                        aimDir = Camera.main.transform.TransformDirection(new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"))).normalized;
                    }
                    else if (Input.GetButton("Shot") || Input.GetMouseButton(0))
                    {
                        RaycastHit hit;
                        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                        // A mouse ray hitting the ground within 100 units sets a flattened
                        // direction toward that point and moves the shot marker and aim line
                        // there.
                        if (ground.Raycast(ray, out hit, 100f))
                        {
                            aimDir = Vector3.Scale(new Vector3(1f, 0f, 1f),
                                hit.point - transform.position).
                                normalized;

                            shotPoint.transform.position = hit.point + Vector3.up * 0.65f;
                            shotPoint.SetActive(true);

                            lineRenderer.SetPosition(1, shotPoint.transform.position);
                        }
                    }
                }

                // For nets and AI
                else
                {
                    aimDir = Vector3.Scale(new Vector3(1f, 0f, 1f),
                        _ball.transform.position - transform.position).normalized;
                }

                // Angle in degrees around y: 0 is +z, 90 is +x, and the range is −180 to 180; for
                // example, aimDir (1,0,0) gives 90.
                batShotAngle = (Mathf.Atan2(aimDir.x, aimDir.z)) * Mathf.Rad2Deg;
                batAim.rotation = Quaternion.Euler(new Vector3(0f, batShotAngle, 0f));

                haveAimed = true;

                if (showConfidenceMeter)
                {
                    battingDebug.gameObject.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// The scale terms cancel, leaving 0.5 / distance clamped to 0–1: the result is 1 at 0.5 units
    /// or closer and 0.25 at 2 units.
    /// </summary>
    private float GetShotError(Rigidbody ball)
    {
        curShotError = Mathf.Clamp((transform.localScale.x / 2)
            / Vector3.Distance(ball.transform.position, transform.position) / transform.localScale.x, 0f, 1f);

        return curShotError;
    }

    /// <summary>
    /// Returns the window along z inside which contact counts as well timed. Examples: Amateur with
    /// timing 100 gives 0.7; Professional with timing 100 and confidence 80 gives 0.36.
    /// </summary>
    private float CalculateShotTiming()
    {
        // Value for difficulty modes without a case.
        var batSkill = batterTiming/4000;

        switch (_referee.difficulty)
        {
            case Match.DifficultyMode.Amateur:
                batSkill = batterTiming * 0.007f;
                break;
            case Match.DifficultyMode.Professional:
                batSkill = (batterTiming * 0.0045f) * batterConfidence/100f;
                break;
            case Match.DifficultyMode.Legend:
                batSkill = (batterTiming * 0.0042f) * batterConfidence/100f;
                break;
            default:
                break;
        }

        // Power shots shrink the window to 60%, for example 0.7 → 0.42.
        if (currentPowerShot)
        {
            batSkill *= 0.6f;
        }

        return batSkill;
    }

    private void HitBall(Rigidbody ball)
    {

        // Closer contact keeps more height and power; the aim's vertical part is replaced by the
        // same factor, then multiplied by the absolute shot height.
        shotHeight *= GetShotError(ball);
        shotPower *= GetShotError(ball) * (batterConfidence/100f);

        Debug.Log("height = " + shotHeight);
        aimDir.Set(aimDir.x, GetShotError(ball), aimDir.z);
        aimDir.Scale(new Vector3(1f, Mathf.Abs(shotHeight), 1f));

        // Only the z distance between ball and trigger is compared with the window.
        var dist = Mathf.Abs(ball.transform.position.z - transform.position.z);
        var timingWindow = CalculateShotTiming();

        if (dist < timingWindow)
        {
            ball.velocity = Vector3.zero;

            Debug.LogWarning("Good timing! < " + timingWindow + ": " + dist);

            var maxPowerShotTimingRatio = 1.95f;
            var maxDriveTimingRatio = 2.45f;

            if (currentPowerShot)
            {
                // Because dist is below timingWindow here, the ratio is under 1 and the clamp
                // yields 1, so good timing gives a factor of 2 for slogs or 3.5 for drives, times
                // batterPower/100.
                shotPower = shotPower * 2f * (batterPower/100f) * Mathf.Clamp((dist/(timingWindow + 0.001f)), 1f, maxPowerShotTimingRatio);
                // Slogs get a random height boost between 1.5× and 4.5×, while drives are kept low
                // at 0.45×.
                shotHeight *= (1.5f + (Random.value * 3));
            }
            else
            {
                shotPower = shotPower * 3.5f * (batterPower / 100f) * Mathf.Clamp((dist / (timingWindow + 0.001f)), 1f, maxDriveTimingRatio);
                shotHeight *= 0.45f;
            }
        }
        else
        {
            // On a mistimed hit, one time in five the ball keeps a small sideways velocity and 23%
            // of the power; otherwise it is stopped, keeps 33% of the power and rises higher.
            if (Random.value < 0.2f)
            {
                ball.velocity = new Vector3(-1f, 0f, 2f);
                shotPower *= 0.23f;
            }
            else
            {
                ball.velocity = Vector3.zero;
                shotPower *= 0.33f;
                shotHeight *= 1.45f;
            }

            Debug.LogWarning("BAD timing! < " + timingWindow + ": " + dist);
        }


        Debug.LogWarning("Shot Power " + shotPower);

        // Amateur 15, Professional 12.5, and Legend 12.5 × confidence/100; other modes stay at 15.
        // This floor is applied before the 28 cap.
        var minShotPower = 15f;

        switch (_referee.difficulty)
        {
            case Match.DifficultyMode.Amateur:
                minShotPower = 15f;
                break;
            case Match.DifficultyMode.Professional:
                minShotPower = 12.5f;
                break;
            case Match.DifficultyMode.Legend:
                minShotPower = (12.5f * batterConfidence/100f);
                break;
            default:
                break;
        }

        // Power is clamped to the minimum and 28 and multiplies the direction, with its y part
        // limited to 0–35; the resulting vertical push is then capped at 29.
        var pushForce = Mathf.Clamp(shotPower, minShotPower, 28f) * new Vector3(aimDir.x,
                 Mathf.Clamp(aimDir.y, 0f, 35f), aimDir.z);
        pushForce = new Vector3(pushForce.x, Mathf.Clamp(pushForce.y, 0f, 29f), pushForce.z);

        Debug.LogWarning("Shot PUSH " + pushForce);
        // Lifts the ball 0.2 units along its own up axis before the push is applied.
        ball.transform.Translate(Vector3.up * 0.2f);

        // Is hit power > 15.5
        if (pushForce.sqrMagnitude > 240f)
        {
            ball.GetComponent<BallSpin>().Sparks(0.4f);
            if (!(SettingsOptions.IsSettingActive("MuteSFX")))
            {
                // Index 1 is the sound for strong hits and index 0 for others; both are skipped
                // when MuteSFX is set.
                shotSounds[1].Play();
            }
        }
        else if (!(SettingsOptions.IsSettingActive("MuteSFX")))
        {
            shotSounds[0].Play();
        }

        // VelocityChange ignores mass and adds to the velocity set above, either zero or (-1, 0,
        // 2).
        ball.AddForce(pushForce, ForceMode.VelocityChange);
        ball.GetComponent<BallSpin>().hasBounced = true;

        hasHitBall = true;

        // Leaving the Bowled state stops PressShotButton from charging or taking mouse releases
        // for this ball.
        ballStatus.SetBallState(BallStatus.BallState.Hit);
        if (netsPractice)
        {
            nextBallTimer = timeToResetAfterShot;
        }

        camera.SwitchToAfterBowl();
        camera.NewLook(ball.transform);
    }

    /// <summary>
    /// Starts the swing: turns on the trigger, sets swing length, height and power from the
    /// release, then picks the animation and hit spot.
    /// </summary>
    private void BatSwing(bool power, float buttonDownTime)
    {
        
        GetComponent<Collider>().enabled = true;
        currentPowerShot = power;

        battingDebug.gameObject.SetActive(false);

        // Power swings are shorter on harder modes, by 1.25× on Professional and 1.3× on Legend; a
        // mode without a case keeps the previous swingTime.
        if (power)
        {
            switch (_referee.difficulty)
            {
                case Match.DifficultyMode.Amateur:
                    swingTime = batSwingLength / (batterTiming/100f);
                    break;
                case Match.DifficultyMode.Professional:
                    swingTime = batSwingLength / (batterTiming/100f) / 1.25f;
                    break;
                case Match.DifficultyMode.Legend:
                    swingTime = batSwingLength / (batterTiming/100f) / 1.3f;
                    break;
                default:
                    break;
            }
            // Example: at full power with curShotError 1, the slog height is 25; a drive at power
            // 0.5 gets 0.5 × (1.12 − 1) = 0.06, or 0.435 if curShotError was 0.25.
            shotHeight = buttonDownTime * (25 * curShotError);

            shotPower = buttonDownTime * powerMax * (batterPower/100f);
        }
        else
        {
            swingTime = batSwingLength / (batterTiming/100f);

            shotHeight = buttonDownTime * (1.12f - curShotError);

            shotPower = buttonDownTime * powerMax * (batterPower/100f);
        }

        Debug.Log("shotPower: " + shotPower);
        swinging = true;

        ShotAnimation(power);
    }

    /// <summary>
    /// Maps the aim angle and handedness to a shot clip, speed, facing offset and hit spot, then
    /// plays it; angles on a band edge, such as exactly −135, match no band.
    /// </summary>
    private void ShotAnimation(bool power)
    {
        string shotname = string.Empty;
        float speed = 1;
        float animationRotationOffset = 111f;
        int hitSpotIndex = 0;

        Debug.Log("batshotangle: " + batShotAngle);

        // Right-handers play Cover between −135 and −30 degrees, and left-handers between 30 and
        // 135; for example, a right-hander at −60 gets Cover, offset −54, hit spot 0.
        if ((!leftHanded && batShotAngle > -135 && batShotAngle < -30) ||
            (leftHanded && batShotAngle < 135 && batShotAngle > 30))
        {
            if (power)
            { 
                speed = 3;
            }
            else
            {
                speed = 2.8f;
            }

            shotname = "Cover";

            if (!leftHanded)
            {
                animationRotationOffset = -54.0f;
            }
            else
            {
                animationRotationOffset = 54.0f;
            }

            hitSpotIndex = 0;
        }
        else if ((!leftHanded && batShotAngle > 10 && batShotAngle < 135) ||
                 (leftHanded && batShotAngle > -135 && batShotAngle < -10))
        {
            if (power)
            {
                speed = 2f;
            }
            else
            {
                speed = 1.6f;
            }

            shotname = "Sweep";

            if (!leftHanded)
            {
                animationRotationOffset = 80.0f;
            }
            else
            {
                animationRotationOffset = -80.0f;
            }

            hitSpotIndex = 1;
        }
        else if ((!leftHanded && batShotAngle > 135 && batShotAngle < 180) ||
                 (batShotAngle > -180 && batShotAngle < -135) ||
                 (leftHanded && batShotAngle < -135 && batShotAngle > -180) ||
                 (batShotAngle < 180 && batShotAngle > 135))
        {
            if (power)
            {
                speed = 4f;
            }
            else
            {
                speed = 2.8f;
            }

            shotname = "Straight";
            animationRotationOffset = 0.0f;
            hitSpotIndex = 2;

            // Within the Straight band, this narrows to 135–145 for right-handers and −145 to −135
            // for left-handers.
            if ((!leftHanded && batShotAngle > 110 && batShotAngle < 145) ||
            (leftHanded && batShotAngle < -110 && batShotAngle > -145))
            {
                hitSpotIndex = 3;
            }
        }
        else if (_referee.isTutorialMode)
        {
            if (power)
            {
                speed = 4f;
            }
            else
            {
                speed = 2.8f;
            }

            shotname = "Straight";
            animationRotationOffset = 0.0f;
            hitSpotIndex = 2;

            if ((!leftHanded && batShotAngle > 110 && batShotAngle < 145) ||
            (leftHanded && batShotAngle < -110 && batShotAngle > -145))
            {
                hitSpotIndex = 3;
            }
        }

        if (shotname != string.Empty)
        {
            transform.position = hitSpots[hitSpotIndex].position;
            transform.localScale = hitSpots[hitSpotIndex].localScale;

            // The model faces the aim angle plus 90 degrees plus the shot's offset.
            anims.gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f,
                    Mathf.Atan2(aimDir.x, aimDir.z) * Mathf.Rad2Deg + 90f + animationRotationOffset, 0f));

            // The model's x is placed 0.2 units from the ball's x, on the positive side for
            // right-handers and the negative side for left-handers.
            if (!leftHanded)
            {
                anims.transform.position = new Vector3(_referee.currentBall.transform.position.x + 0.2f, anims.transform.position.y, anims.transform.position.z);
            }
            else
            {
                anims.transform.position = new Vector3(_referee.currentBall.transform.position.x - 0.2f, anims.transform.position.y, anims.transform.position.z);
            }

            powerIndicator.SetActive(false);

            // The clip name becomes the shot plus _Slog or _Drive, for example Cover_Slog, and a
            // clip with that name must exist on the Animation component.
            if (power)
            {
                shotname += "_Slog";
            }
            else
            {
                shotname += "_Drive";
            }

            anims.CrossFade(shotname, 0.01f);
            anims[shotname].speed = speed;

            Debug.Log("Shot = " + shotname);
        }
        else
        {
            // With no shot, the trigger is moved 100 units below hit spot 0 and given zero scale
            // so it cannot reach the ball.
            transform.position = hitSpots[0].position + (Vector3.up * -100);
            transform.localScale = Vector3.zero;

            Debug.Log("Shotname = null");
        }
    }

    /// <summary>
    /// The change shows at the next Reset, and in a normal match Reset overwrites it from the
    /// batter's data.
    /// </summary>
    public void SwitchBatterHand()
    {
        leftHanded = !leftHanded;
    }

    /// <summary>
    /// During a swing, the first contact with an object tagged Ball is handed to HitBall;
    /// hasHitBall then blocks any repeat.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (swinging)
        {
            if (!hasHitBall)
            {
                if (other.CompareTag("Ball"))
                {
                    HitBall(other.GetComponent<Rigidbody>());
                }
            }
        }
    }
}
