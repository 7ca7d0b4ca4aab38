using UnityEngine;

public class Bowl : MonoBehaviour {


	// A bowl refers to a bowler, as in one bowl, as in one ball. Language here is interchangeable, though bowl can also serve as a term to define the motion of the bowler

	[Tooltip("The ball being bowled")]
	public Rigidbody ball;
	[Tooltip("Position of hand_bowl before bowling, and after bowling")]
	public Transform throwPosition;

	public Transform[] throwHands;


	[Tooltip("The cricket pitch indicator, to signify aim and distance from the stumps (gold, green, yellow, red circles)")]
	public Transform indicator;				// The indicator, the gold circles on the pitch

	[Tooltip("Left, then Right")]
	public Transform[] bowlerPositions;

	[Tooltip("The bowler's animation")]
	public Animation animation;				// The bowler's animation
	[Tooltip("Alternative animator, providing more options and choice of animations")]
	public Animator animator;

	public CameraCricket camera;

	public BallStatus ballStatus;
	public MatchReferee referee;

	[Tooltip("The stats card for the bowler, used for scrying skills")]
	public SetPlayerStatsCard bowlingDebug;
	[Tooltip("The stats card for the batter, used for scrying skills")]
	public SetPlayerStatsCard battingDebug;

	[Tooltip("Heard when the bowler begins her run-up")]
	public AudioSource runup;

	[Tooltip("Plays the bowler's foot, indicating which side the batter will be facing")]
	public RunnerStandSide runnerChangeSide;

	[HideInInspector]
	public bool userControlled = false;			// Whether the bowler is controlled via your input!

	private Rigidbody prevBall;
	private bool runningUp = false; 			// While the bowler is sprinting the run-up!
	private Vector3 throwDir;					// Which direction we throw between deliveries.

	private bool justBowled = false;			// So that we can stop bowling in the meantime - we don't want to bowl the ball twice.

	public string throwButton = "Confirm";		// The button to be pressed when running up - will be used when releasing the ball!

	public float throwSpeed = 20f;				// Release speed
	public float runUpSpeed = 10f;				// Sprint speed of the bowler - for the Run Up!

	private bool finishedPressingBowlingButton = false;

	public Collider ground;						// Ground position during bowling - used to grab mouse position to aim where to bowl

	public GameObject shotPoint;				// Where the shot is aimed

	private Transform throwPosition_Reset;		// Hand position, to reset after the bowling animation comes to the end.

	private float baseSpeed;

	private bool leftHanded = false;		// Our bowler's hand
	public  bool rightSideOfWicket = false; // The side the bowler's bowling from. Crease all depends on this.

	private bool handOverride, sideOverride;

	private Vector3 runupToPosition;

	private Vector3 runupFromPosition;

	private float runupMultiplier = 1;

	public float maxPitchChange = 3f;
	private float theoreticalTopSpeed = 32f;

	private float accuracy;
	public float spin;
	public float ballSwing;

	private float nextBall_angle = -999f;
	private float nextBall_randomMessUp = 1f;
	private float nextBall_pitch = -999f;

	private float powerSensitivity = 1f;

	private bool currentlyTryingShot;
	private float shotButtonDownTime;
	private float shotButtonDownMax;


	void Awake () {

		if (animation != null) {


			animation["Bowling"].speed = 1.12f;
		}

		if (animation != null) {
			animation.CrossFade ("Waiting");
		}
	}

	/// <summary>
	/// Reset the specified newOver.
	/// Reset this Bowl script, also known as a Bowler in real cricket, towards handling a new ball or new innings.
	/// Set the bowling difficulty here and deal with randomising bowlers sides to bowl from and determining their throwing hand.
	/// Also handle left-handed bowlers! Which can alter animations on occasion.
	/// </summary>
	/// <param name="newOver">If set to <c>true</c> new over.</param>
	public void Reset(bool newOver = false){
		ball.gameObject.SetActive(false);

		if (animation != null)
			animation.CrossFade ("Waiting");

		if (shotPoint != null) {
			if (userControlled)
				shotPoint.SetActive (true);
			else
				shotPoint.SetActive (false);
		}

		finishedPressingBowlingButton = false;

		if (!handOverride) {
			// Left handed or right handed bowlers!
			leftHanded = !referee.teamBowling.GetBowler().GetCricketer().bowl_RightHanded;
			FlipBowlerHand();
		}
	
		baseSpeed = throwSpeed;

		// Need to calculate the ideal bowling speed for this bowler
		// Pace Bowlers are powered by gravity, they should bowl 120kph plus at max, distributed among available skill
		// Spin Bowlers use skill for speed: 100kph max - turn
		// Medium Bowlers do a bit of both. Their Pace-only IDEAL speed is 105kph!

		if (referee.teamBowling.GetBowler().GetCricketer().bowl_Type == BowlerType.Fast || referee.teamBowling.GetBowler().GetCricketer().bowl_Type == BowlerType.Medium) {
			// Pace and medium speed is clamped to 115-200 before scaling, so a listed 160 gives
			// exactly theoreticalTopSpeed (32) and a listed 100 is treated as 115, giving 23.
			baseSpeed = theoreticalTopSpeed * (Mathf.Clamp(referee.teamBowling.GetBowler().GetCricketer().bowl_Speed, 115, 200) / 160f);

			if(referee.teamBowling.GetBowler().GetCricketer().bowl_Type == BowlerType.Fast)
				runupMultiplier = 1f;
			else
				runupMultiplier = 0.85f;
		} else {
			// Spin speed is not clamped, so a listed 100 gives 32 * 1.25 * 100 / 160 = 25.
			baseSpeed = theoreticalTopSpeed * 1.25f * (referee.teamBowling.GetBowler().GetCricketer().bowl_Speed / 160f);
			// The run-up multiplier also shortens the start point in BeginRunUp, so spinners begin
			// closer to the crease as well as running slower.
			runupMultiplier = 0.7f;
		}

		// Sides are only re-rolled on Legend or at a new over, so within an over the bowler keeps
		// the same side unless an override was set.
		if (referee.difficulty == Match.DifficultyMode.Legend || newOver) {
			if (!sideOverride) {
				float rand = Random.value;
				// Right-handers go right 40% of the time and left-handers 60%.
				if (rand > 0.6f && !leftHanded || rand > 0.4f && leftHanded) rightSideOfWicket = true;
				else rightSideOfWicket = false;
			}

			if (runnerChangeSide != null)
				runnerChangeSide.TriggerChangeSide (rightSideOfWicket ? 1 : 0);
		}

		// throwHands must hold the right hand at index 0 and the left at index 1.
		if (leftHanded) {
			throwPosition = throwHands [1];
		} else {
			throwPosition = throwHands [0];
		}

		// This stores the same Transform, not a copy, so the later "reset" from it restores the
		// hand's current local pose.
		throwPosition_Reset = throwPosition;

		throwDir = throwPosition.forward;

		accuracy = referee.teamBowling.GetBowler().GetCricketer().bowl_Accuracy / 100f;

		bowlingDebug.SetCardData (referee.teamBowling.GetBowler().GetCricketer());

		spin = 0;
		ballSwing = 0;

		// The ball is kept hidden until Throw, so it isn't seen in the hand during the run-up.
		foreach (MeshRenderer m in ball.GetComponentsInChildren<MeshRenderer>())
			m.enabled = false;

		if(indicator.childCount > 0)
			indicator.GetChild(0).gameObject.SetActive(false);

	}
	

	void Update () {
		// The indicator follows the hand every frame, so aim rotations applied to throwPosition
		// show on the pitch immediately.
		indicator.rotation = throwPosition.rotation;
		indicator.position = throwPosition.position;

		if (userControlled) {
			if(!runningUp && !justBowled){
				if (!finishedPressingBowlingButton) {
					PressBowlButton ();
				} else {
					StartBowling ();
				}
			}
		}

		if (runningUp) {
			Run ();
		}

	}

	private bool hasPressed;

	void PressBowlButton(){
		// Aiming takes two steps: the press records the aim point once, and the release records
		// the lift-off point used for swing.
		if (Input.GetMouseButtonUp (0)) {
			RaycastHit cameraToGroundHit;

			if (ground.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out cameraToGroundHit, 100f)) {
				liftOffPosition = cameraToGroundHit.point;
			} else {
				// If the release is off the ground collider, lift-off equals aim, so the swing
				// computed in AimThrow is zero.
				liftOffPosition = aimPosition;
			}

			finishedPressingBowlingButton = true;
			hasPressed = false;
			AimThrow ();
		} else if (Input.GetMouseButton (0)) {
			RaycastHit cameraToGroundHit;

			// hasPressed fixes the aim at the first frame of the press, and later drag frames only
			// add to the hold time.
			if (!hasPressed && ground.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out cameraToGroundHit, 100f)) {
				aimPosition = cameraToGroundHit.point;
				shotPoint.transform.position = cameraToGroundHit.point + Vector3.up*1f;
				shotPoint.SetActive (true);
				hasPressed = true;
			} 

			shotButtonDownTime += TimeEvolution.deltaTime*powerSensitivity;
		}
	}
						
	void FlipBowlerHand(){
		if (!leftHanded) {
			// Handedness is shown by mirroring the animator on X rather than by separate
			// animations.
			animator.transform.localScale = new Vector3 (1, 1, 1);
		} else {
			animator.transform.localScale = new Vector3 (-1, 1, 1);
		}
	}

	bool circleShown;

	void Run(){
		transform.position = Vector3.MoveTowards (transform.position, runupToPosition, runupMultiplier*runUpSpeed * Time.deltaTime);

		// This exact equality holds because MoveTowards lands exactly on the target once it is
		// within one step.
		if (transform.position == runupToPosition) {
			Throw ();
		} else {
			if (!indicator.GetChild (0).gameObject.activeInHierarchy) {

				float timingCircleDistanceFactor = 1f;

				switch(referee.difficulty){
				case Match.DifficultyMode.Amateur:
					timingCircleDistanceFactor = 3f;
					break;
				case Match.DifficultyMode.Professional:
					timingCircleDistanceFactor = 1.5f;
					break;
				case Match.DifficultyMode.Legend:
					timingCircleDistanceFactor = 0f;
					break;
				}

				if (!circleShown) {
					// The circle appears only within factor * 0.01 * confidence * timing / 100 of
					// the crease. For example, 1.5 * 0.01 * 80 * 50 / 100 = 0.6 units. On Legend
					// the factor is 0, so the circle never shows.
					if (Vector3.Distance (transform.position, runupToPosition) < timingCircleDistanceFactor * 0.01f * referee.teamScore.GetBatter().confidence * referee.teamScore.GetBatter().GetCricketer().bat_skillShotTiming/100f) {
						circleShown = true;
						indicator.GetChild(0).gameObject.SetActive(true);
					}

					// This sits outside the distance check, so the run-up sound starts on the first
					// frame of the run-up and is not restarted while it plays.
					if(!SettingsOptions.IsSettingActive ("MuteSFX") && !runup.isPlaying)
						runup.Play ();
				}

			}
		}
	}

	void AttachBallToHand(){

		ball.transform.position = throwPosition.position;
		ball.transform.rotation = Quaternion.identity;
		ball.transform.forward = throwPosition.forward;
		ball.velocity = Vector3.zero;
		// Velocity is zeroed before the torque so that a previous delivery's motion doesn't carry
		// into this one.
		ball.AddTorque (transform.right * 120f);

		ball.GetComponent<BallSpin>().trail.enabled = false;

	}

	void BeginRunUp(){
		circleShown = false;

		runningUp = true;
	
		// The start point is pulled toward the crease by runupMultiplier. At 0.7 the run-up covers
		// 70% of the full distance.
		transform.position = runupToPosition - (runupToPosition - runupFromPosition)*runupMultiplier;

		ballStatus.SetBallState (BallStatus.BallState.Bowling);

		if (animation != null)
			animation.CrossFade ("Bowling",0f);

		referee.BeginRunUp ();

	}

	/// <summary>
	/// An angle passed in here overrides the random aim, and it also disables spin and swing in
	/// Throw. A sideChange of -1 keeps the current side.
	/// </summary>
	public void AIAimThrow(float angle, int sideChange = -1){
		nextBall_angle = angle;

		if (sideChange != -1)
			ChooseSide (sideChange == 0);
	}

	Vector3 aimPosition;
	Vector3 liftOffPosition;

	public void AimThrow(){

		throwPosition.localPosition = throwPosition_Reset.localPosition;
		throwPosition.localRotation = throwPosition_Reset.localRotation;

		throwPosition.LookAt (aimPosition);

		Cricketer bowler = referee.teamBowling.GetBowler ().GetCricketer ();

		if (bowler.bowl_Type == BowlerType.Fast || bowler.bowl_Type == BowlerType.Medium) {
			// Swing is only set for skill above 80; Reset clears it before each ball.
			if (bowler.bowl_Skill > 80f && nextBall_pitch == -999f) {
				// Swing scales with the sideways drag between aim and release and with skill
				// squared. For example, 0.4 * 2 * 0.9 * 0.9 = 0.648.
				ballSwing = 0.4f * (liftOffPosition - aimPosition).x * (bowler.bowl_Skill/100f) * (bowler.bowl_Skill/100f);
			}
		} else if (bowler.bowl_Type == BowlerType.LegSpin) {
			spin = -25f * (bowler.bowl_Skill/100f) * (0.5f + Random.value*0.5f);
		} else if (bowler.bowl_Type == BowlerType.OffSpin) {
			spin = 25f * (bowler.bowl_Skill/100f) * (0.5f + Random.value*0.5f);
		}

		// Mouse-aimed balls get 94-100% of base speed, with a floor of 18.
		throwSpeed = Mathf.Max(baseSpeed*(0.94f + Random.value*0.06f),18f);

	}

	public void AIAimThrow(){

		throwPosition.localPosition = throwPosition_Reset.localPosition;
		throwPosition.localRotation = throwPosition_Reset.localRotation;

		// There is a chance of a wayward ball roughly equal to 1 - 0.99 * skill/100. At skill 100
		// that is 1%.
		if (Random.value > 0.99f * referee.teamBowling.GetBowler ().GetCricketer ().bowl_Skill / 100f) {
			nextBall_randomMessUp = 1.5f;
		}

		Vector3 angle;

		if (nextBall_angle == -999)
			angle = Vector3.up*((!rightSideOfWicket ? 4 : -7) + RandomMiddle(Mathf.Clamp(2.24f*nextBall_randomMessUp*(1f / (accuracy*accuracy*accuracy)), 0, 7)));
		else
			angle = Vector3.up*nextBall_angle;

		throwPosition.Rotate (angle);

		float pitch;

		if (nextBall_pitch != -999)
			pitch = nextBall_pitch;
		else
			pitch = (30f - baseSpeed) + -maxPitchChange * 0.45f + RandomMiddle (maxPitchChange * 0.1f);

		Cricketer bowler = referee.teamBowling.GetBowler ().GetCricketer ();

		if (bowler.bowl_Type == BowlerType.Fast || bowler.bowl_Type == BowlerType.Medium) {
			throwPosition.Rotate (Vector3.left * pitch);

			if (bowler.bowl_Skill > 80f && nextBall_pitch == -999f) {
				ballSwing = -angle.y *  1.1f*Random.value * (bowler.bowl_Skill/100f) * (bowler.bowl_Skill/100f);
			}

		} else if (bowler.bowl_Type == BowlerType.LegSpin) {
			// Spinners are tilted 4 degrees further to give a more looping flight.
			throwPosition.Rotate (Vector3.left * (pitch + 4f));
			spin = -25f * (bowler.bowl_Skill/100f) * (0.5f + Random.value*0.5f);
		} else if (bowler.bowl_Type == BowlerType.OffSpin) {
			throwPosition.Rotate (Vector3.left * (pitch + 4f));
			spin = 25f * (bowler.bowl_Skill/100f) * (0.5f + Random.value*0.5f);
		}
	
		float difficultySpeedFactor = 1;

		switch (referee.difficulty) {
		case Match.DifficultyMode.Amateur:
			difficultySpeedFactor = 0.8f;
			break;
		case Match.DifficultyMode.Professional:
			difficultySpeedFactor = 0.95f;
			break;
		case Match.DifficultyMode.Legend:
			difficultySpeedFactor = 1f;
			break;
		}

		// AI throws have a floor of 20, higher than the 18 used for mouse-aimed balls.
		throwSpeed = Mathf.Max(difficultySpeedFactor*baseSpeed*(0.94f + Random.value*0.06f),20f);

		Debug.Log ("Base spd " + baseSpeed+", throwSpeed = "+throwSpeed);
		Debug.Log ("Ball spd " + (throwSpeed/baseSpeed)*bowler.bowl_Speed +"kph");

	}

	private float RandomMiddle(float length){
		return Random.value * length * 2 - length;
	}
		

	void Throw(){
		ball.gameObject.SetActive (true);

		AttachBallToHand ();

		float timingCircleScale = referee.teamScore.GetBatter().confidence/100f * referee.teamScore.GetBatter().GetCricketer().bat_skillShotTiming/100f;
		indicator.GetChild (0).localScale = new Vector3 (60 * timingCircleScale, 0, timingCircleScale);

		if (userControlled)
			throwPosition.LookAt (aimPosition);
		
		// VelocityChange ignores mass, so throwSpeed becomes the release speed directly.
		ball.AddForce(throwSpeed*throwPosition.forward, ForceMode.VelocityChange);

		if (spin != 0 && nextBall_angle == -999) {
			Debug.Log ("Spin ball "+spin);
			ball.GetComponent<BallSpin>().Reset(spin,0f);
		} else if (ballSwing != 0 && nextBall_angle == -999) {
			Debug.Log ("Swing ball "+ballSwing);
			ball.GetComponent<BallSpin>().Reset(0f,ballSwing);
		} else {
			// A ball with neither spin nor swing takes none left from an earlier delivery.
			ball.GetComponent<BallSpin>().Reset(0f,0f);
		}

		runningUp = false;

		foreach (MeshRenderer m in ball.GetComponentsInChildren<MeshRenderer>())
			m.enabled = true;

		if(referee.difficulty == Match.DifficultyMode.Amateur)
			ball.GetComponent<BallSpin>().Sparks(0.9f);
		
		indicator.GetChild(0).gameObject.SetActive(false);

		// The next-ball overrides apply to a single delivery only and are reset once it is thrown.
		nextBall_angle = -999f;
		nextBall_pitch = -999f;
		nextBall_randomMessUp = 1f;

		// justBowled stops Update from starting another user delivery until NextBall clears it.
		justBowled = true;

		// broadcast

		ballStatus.SetBallState (BallStatus.BallState.Bowled);

	}

	public void NextBall(){
		Reset ();

		throwPosition.rotation = Quaternion.Euler (throwDir);

		// bowlerPositions needs four entries: left start and crease at 0 and 1, right start and
		// crease at 2 and 3.
		if (!rightSideOfWicket) {
			transform.position = bowlerPositions [0].position; // Initial bowling position
			runupToPosition = bowlerPositions [1].position; // Bowling line position
			runupFromPosition = bowlerPositions [0].position; // Initial bowling position
		} else {
			transform.position = bowlerPositions [2].position; // Initial bowling position
			runupToPosition = bowlerPositions [3].position; // Bowling line position
			runupFromPosition = bowlerPositions [2].position; // Initial bowling position
		}

		AttachBallToHand ();

		justBowled = false;

		if (animation != null)
			animation.CrossFade ("Waiting");

		if(!userControlled)
			StartBowling();

	}



	public void StartBowling(){

		// Aim must be set before the run-up, because Run throws at arrival using the aim already
		// applied to throwPosition. A user's aim was set by AimThrow on the release.
		if (!userControlled)
			AIAimThrow ();
		BeginRunUp ();
		ballStatus.SetBallState (BallStatus.BallState.PreBowling);

		if (referee.scoreboard) {
			referee.scoreboard.SetActive (true);
		}

	}


	public void SwitchHand(){
		leftHanded = !leftHanded;
		handOverride = true;
		FlipBowlerHand ();
	}

	public void SwitchSide() {
		rightSideOfWicket = !rightSideOfWicket;
		sideOverride = true;
	}

	public void ChooseSide(bool rightSide = true){
		rightSideOfWicket = rightSide;
		sideOverride = true;
	}

}
