/*
 * Steers the fielding side once the ball is in play. Start collects each non-keeper child's
 * FielderRunTo into parallel lists, and Reset and ChangeFieldSetup assign cricketers and start
 * spots before a delivery. While the ball is hit or running byes, Update periodically swaps the
 * bowling figure for a running fielder. It then ranks fielders with CalculateClosestFielder, which
 * also places rollToArea, and sends the nearest ones after the ball with the chosen Prediction
 * method. Every child of this object is expected to carry a FielderRunTo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PickClosestFielder : MonoBehaviour 
{   
	public BallStatus ballStatus;
	public Transform ballLandZone;
	public FielderRunTo wicketKeeper;
    public FielderRunTo bowler;
    public Bowl bowlMan;
    public MatchReferee referee;

	public Transform rollToArea;
    /// <summary>
    /// Seconds of current ball velocity projected ahead of the ball when placing rollToArea; 0.5
    /// with velocity (20,0,0) puts it 10 units ahead.
    /// </summary>
    public float rollToForward = 0.5f;
    public Transform ground;

    public Transform fieldSetups;
    public int currentSetup;

    /// <summary>
    /// After a check sets 200, the next check runs 201 frames later, because Update tests for a
    /// negative count and decrements afterwards.
    /// </summary>
    public int framesBetweenChecks = 200;
    private int currentFrame = 0;
	/// <summary>
	/// Indices into fielders, and into stats, which has the same order, nearest first; rebuilt on
	/// each check.
	/// </summary>
	private List<int> rankedFielderIndices = new List<int>();
    private List<FielderRunTo> fielders = new List<FielderRunTo>();

    /// <summary>
    /// Picks which Prediction method Update calls; values other than 1 to 4 run none, though the
    /// ranking and the bowler swap still happen.
    /// </summary>
    public int fieldingAlgorithmVersion = 3;
    
    /// <summary>
    /// One entry per fielder in the same order as fielders; Prediction2 keeps its per-fielder
    /// working values here.
    /// </summary>
    List<FielderStats> stats; // Do all calculations, store in list

    /// <summary>
    /// Working values for Prediction4, overwritten for each fielder it handles.
    /// </summary>
    private Vector3 dirToTarget;
    private Vector3 targetVelOrth;
    private Vector3 targetVelTang;
    private float shotVelSpeed;
    private float shotSpeedOrth;
    private Vector3 shotVelOrth;
    private float timeToCollision;
    private Vector3 shotVel;
    private Vector3 shotCollisionPoint;


    // Use this for initialization

    void Start () 
    {
        // Stored fielder object
        stats = new List<FielderStats>();
        // Without a keeper assigned the lists stay empty, so ranking and predictions find no
        // fielders.
        if (wicketKeeper != null)
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i) != wicketKeeper.transform)
                {
                    FielderStats fs = new FielderStats();
                    fs.fielder = transform.GetChild(i);
                    fs.index = i;
                    stats.Add(fs);

                    fielders.Add(transform.GetChild(i).GetComponent<FielderRunTo>());
                }
            }
	}

    public void Reset(Vector3 facePosition)
    {
        // Walks the bowling team's cricketers in order, one per ordinary fielder child.
        int cricketerIndex = 0;

        foreach (Transform child in transform)
        {
            // Skips the bowler and keeper ids, also when they are listed one after the other, so
            // neither is handed to an ordinary fielder.
            while ((referee.bowlingTeam.info.cricketers[cricketerIndex].id == referee.teamBowling.GetBowler().GetCricketer().id) ||
                referee.bowlingTeam.info.cricketers[cricketerIndex].id == referee.bowlingTeam.info.keeperID)
                cricketerIndex++;
            
            // The keeper child gets the cricketer whose id is keeperID and the bowler child the
            // current bowler, each with true as the last argument.
            if (child == wicketKeeper.transform)
                child.GetComponent<FielderRunTo>().Reset(facePosition, referee.bowlingTeam.info.cricketers.Find(r => r.id == referee.bowlingTeam.info.keeperID), true);
            else if (child == bowler.transform)
                child.GetComponent<FielderRunTo>().Reset(facePosition, referee.teamBowling.GetBowler().GetCricketer(), true);
            else
                child.GetComponent<FielderRunTo>().Reset(facePosition, referee.bowlingTeam.info.cricketers[cricketerIndex++], false);
        }
        // Parks the roll target far below the field until the next CalculateClosestFielder places
        // it again.
        rollToArea.position = Vector3.up * -100;

        // Deactivate bowler
        if (bowler && bowler.gameObject.activeSelf)
        {
            // Before a delivery the bowling figure bowlMan is shown and the bowler fielder hidden;
            // Update reverses this once the ball is hit.
            bowler.gameObject.SetActive(false);
            bowlMan.gameObject.SetActive(true);
        }

        // Choose the keeper's position
        if (wicketKeeper && wicketKeeper.GetComponent<KeeperStandingPosition>())
        {
            // Pace bowlers pass false and spinners pass true to SetPosition; any other bowler type
            // leaves the keeper's position unchanged.
            if (referee.teamBowling.GetBowler().GetCricketer().bowl_Type == BowlerType.Fast ||
                referee.teamBowling.GetBowler().GetCricketer().bowl_Type == BowlerType.Medium)
            {
                wicketKeeper.GetComponent<KeeperStandingPosition>().SetPosition(false);
            } else if (referee.teamBowling.GetBowler().GetCricketer().bowl_Type == BowlerType.OffSpin ||
                referee.teamBowling.GetBowler().GetCricketer().bowl_Type == BowlerType.LegSpin)
            {
                wicketKeeper.GetComponent<KeeperStandingPosition>().SetPosition(true);
            }
        }
    }

    public void RandomizeFieldSetup()
    {
        if (fieldSetups != null && fieldSetups.childCount > 0)
        {
            int thisSetup = currentSetup;
            // Example: with 4 setups, Random.value 0.6 gives 2.4, cast to 2; the clamp keeps a
            // value of exactly 1.0 at index 3. The loop redraws until the result differs from the
            // current setup.
            while (thisSetup == currentSetup) // Make sure it's different
                thisSetup = (int)Mathf.Clamp(UnityEngine.Random.value * fieldSetups.childCount, 0, fieldSetups.childCount - 1);
            ChangeFieldSetup(thisSetup);
        }
    }

    public void ChangeFieldSetup(int setupID)
    {
        currentSetup = setupID;
        int i = 0;
        foreach (Transform child in transform)
        {
            // i counts only ordinary fielders, so the n-th of them takes the n-th child of the
            // chosen setup as its reset spot.
            if (child != wicketKeeper.transform && child != bowler.transform && i < transform.childCount)
            {
                child.GetComponent<FielderRunTo>().SetResetPosition(fieldSetups.GetChild(currentSetup).GetChild(i));
                i++;
            }
        }
    }

    public void SetKitNamesFromTeam(int id)
    {
        Team t;
        // For an unknown id t stays null and no kit changes.
        MasterList.teamDatabase.TryGetValue(id, out t);
        if (t != null)
        {
            int playerIndex = 0;
            // Players are taken in fielders order, which leaves out the keeper, so team player 0
            // goes to the first non-keeper child.
            foreach (FielderRunTo f in fielders)
            {
                f.kitName.text = t.GetPlayer(playerIndex).PrefName().ToUpper();
                f.kitNumber.text = t.GetPlayer(playerIndex).kitNumber + "";
                playerIndex++;
            }
        }
    }


    public void ResetRotationFaceBatter(Vector3 facePosition)
    {
        foreach (Transform child in transform)
            child.GetComponent<FielderRunTo>().ResetRotationFaceBatter(facePosition);
    }
    

    public void StopAllFielders()
    {
        foreach (Transform child in transform)
            child.GetComponent<FielderRunTo>().Disable();
    }

	void Update () 
    {
        // currentFrame starts at 0, so the first check runs on the second frame; while the ball is
        // not in play the count keeps falling and the check runs every frame.
        if (ballStatus && currentFrame < 0)
        {
            if (ballStatus.GetBallState() == BallStatus.BallState.Hit 
                || ballStatus.GetBallState() == BallStatus.BallState.HitBounced
                || ballStatus.GetBallState() == BallStatus.BallState.Byes)
            {
                // Activate bowler
                if (!bowler.gameObject.activeSelf)
                {
                    bowler.gameObject.SetActive(true);
                    if (bowlMan.gameObject.activeSelf)
                    {
                        bowlMan.gameObject.SetActive(false);
                        bowler.transform.position = bowlMan.transform.position;
                    }
                }

                // Must run first: it rebuilds rankedFielderIndices and moves rollToArea, which
                // every Prediction method reads.
                CalculateClosestFielder();

                switch(fieldingAlgorithmVersion)
                {
                    case 1:
                        // Double first ball landing distance, multi-sender
                        Prediction1();
                        break;
                    case 2:
                        // Trajectory via fastest angle
                        Prediction2();
                        break;
                    case 3:
                        // Just go to the ball landing area
                        Prediction3();
                        break;
                    case 4:
                        // Go directly to ball via linear trajectory
                        Prediction4();
                        break;
                }
                currentFrame = framesBetweenChecks;
            }
            else
            {
                // Deactivate bowler
                if (bowler.gameObject.activeSelf)
                {
                    bowler.gameObject.SetActive(false);
                    if (!bowlMan.gameObject.activeSelf)
                    {
                        bowlMan.gameObject.SetActive(true);
                        bowlMan.transform.position = bowler.transform.position;
                        bowlMan.animation.CrossFade("Waiting", 0);
                    }
                }
            }
        }
        currentFrame--;
	}

    /// <summary>
    /// Sends up to four nearest fielders to the ball itself when its speed is under 2 (squared
    /// under 4). Otherwise a fielder goes to ballLandZone when it is less than half as far as
    /// rollToArea, and to rollToArea if not; 10 units against 30 gives 10 &lt; 15, so the landing
    /// zone.
    /// </summary>
    void Prediction1()
    {
        for (int i = 0; i < Mathf.Min(4, rankedFielderIndices.Count); i++)
            if (referee.currentBall.GetComponent<Rigidbody>().velocity.sqrMagnitude < 4)
                fielders[rankedFielderIndices[i]].StartRunningTo(referee.currentBall.transform.position, false);
            else if (Vector3.Distance(fielders[rankedFielderIndices[i]].transform.position, ballLandZone.position) < Vector3.Distance(fielders[rankedFielderIndices[i]].transform.position, rollToArea.position) / 2)
                fielders[rankedFielderIndices[i]].StartRunningTo(ballLandZone.position, false); // First move to where the ball will land
            else
                fielders[rankedFielderIndices[i]].StartRunningTo(rollToArea.position, false);
    }



    /// <summary>
    /// Sets up to three nearest non-keeper fielders on an interception course. The ball's velocity
    /// is split into the part along the fielder-to-ball line and the part across it; the fielder
    /// matches the cross part and spends the rest of runSpeed closing in.
    /// </summary>
    void Prediction2()
    {
        int i = 0;
        while (i < Mathf.Min(3, rankedFielderIndices.Count))
        {
            FielderStats fs = stats[rankedFielderIndices[i]];
            if (fs != null)
            {
                Transform t = fs.fielder;
                
                if (t != wicketKeeper.transform)
                {
                    fs.dirToTarget = Vector3.Normalize(referee.currentBall.transform.position - t.position);
                    fs.targetVelOrth = Vector3.Dot(referee.currentBall.GetComponent<Rigidbody>().velocity, fs.dirToTarget) * fs.dirToTarget;
                    fs.targetVelTang = referee.currentBall.GetComponent<Rigidbody>().velocity - fs.targetVelOrth;

                    fs.shotVelSpeed = fs.targetVelTang.magnitude;

                    // A ball moving across the line faster than the fielder can run cannot be
                    // matched, so the fielder heads to rollToArea instead.
                    if (fs.shotVelSpeed > t.GetComponent<FielderRunTo>().runSpeed)
                    {
                        t.GetComponent<FielderRunTo>().StartRunningTo(rollToArea.position, false);
                    }
                    else
                    {
                        // Example: runSpeed 5 and cross speed 3 leave sqrt(25 - 9) = 4 along the
                        // line, and the combined velocity still has length 5.
                        float shotSpeedOrth = Mathf.Sqrt(t.GetComponent<FielderRunTo>().runSpeed * t.GetComponent<FielderRunTo>().runSpeed - fs.shotVelSpeed * fs.shotVelSpeed);

                        Vector3 shotVelOrth = fs.dirToTarget * shotSpeedOrth;
                        // Distance divided by the closing speed, with the ball's along-line speed
                        // taken as a magnitude whatever its direction.
                        float timeToCollision = (t.position - referee.currentBall.transform.position).magnitude / (shotVelOrth.magnitude - fs.targetVelOrth.magnitude);
                        Vector3 shotVel = shotVelOrth + fs.targetVelTang;
                        Vector3 shotCollisionPoint = t.position + (shotVel * timeToCollision);

                        // The chase is kept only if the meeting point lies within
                        // ground.localScale.x / 2 of the ground's position.
                        if (Vector3.Distance(shotCollisionPoint, ground.transform.position) < ground.localScale.x / 2)
                        {
                            t.GetComponent<FielderRunTo>().StartRunningAtSpeed(shotVelOrth + fs.targetVelTang);
                        }
                        else
                        {
                            t.GetComponent<FielderRunTo>().StartRunningTo(rollToArea.position, false);
                        }
                    }
                }
            }
            i++;
        }
        
    }

    /// <summary>
    /// Sends up to four nearest fielders to the ball itself when its speed is under 2, else to
    /// rollToArea.
    /// </summary>
    void Prediction3()
    {
        // Just go to the ball's landing area
        for (int i = 0; i < Mathf.Min(4, rankedFielderIndices.Count); i++)
            if (referee.currentBall.GetComponent<Rigidbody>().velocity.sqrMagnitude < 4)
                fielders[rankedFielderIndices[i]].StartRunningTo(referee.currentBall.transform.position, false);
            else
                fielders[rankedFielderIndices[i]].StartRunningTo(rollToArea.position, false);
    }


    /// <summary>
    /// Same interception math as Prediction2 for the top three non-keeper fielders, but held in the
    /// class fields rather than in stats.
    /// </summary>
    void Prediction4()
    {
        for (int i = 0; i < Mathf.Min(3, rankedFielderIndices.Count); i++)
        {
            FielderRunTo frt = fielders[rankedFielderIndices[i]];
            if (frt != null)
            {
                Transform t = frt.transform;

                if (t != wicketKeeper.transform)
                {
                    dirToTarget = Vector3.Normalize(referee.currentBall.transform.position - t.position);
                    targetVelOrth = Vector3.Dot(referee.currentBall.GetComponent<Rigidbody>().velocity, dirToTarget) * dirToTarget;
                    targetVelTang = referee.currentBall.GetComponent<Rigidbody>().velocity - targetVelOrth;

                    shotVelSpeed = targetVelTang.magnitude;
                    shotSpeedOrth = Mathf.Sqrt(frt.runSpeed * frt.runSpeed - shotVelSpeed * shotVelSpeed);

                    shotVelOrth = dirToTarget * shotSpeedOrth;
                    timeToCollision = (t.position - referee.currentBall.transform.position).magnitude / (shotVelOrth.magnitude - targetVelOrth.magnitude);
                    shotVel = shotVelOrth + targetVelTang;
                    shotCollisionPoint = t.position + (shotVel * timeToCollision);

                    if (Vector3.Distance(shotCollisionPoint, ground.transform.position) < ground.localScale.x / 2)
                    {
                        t.GetComponent<FielderRunTo>().StartRunningAtSpeed(shotVelOrth + targetVelTang);
                    }
                    else
                    {
                        t.GetComponent<FielderRunTo>().StartRunningTo(rollToArea.position, false);
                    }
                }
            }
        }
    }


	void CalculateClosestFielder()
    {
        rankedFielderIndices.Clear();
        if (rollToArea)
        {
            // Ball position plus rollToForward seconds of velocity, with y set to 0: a ball at
            // (10,2,0) moving (20,5,0) with 0.5 gives (20,0,0).
            rollToArea.position = Vector3.Scale(referee.currentBall.transform.position + 
                                                    referee.currentBall.GetComponent<Rigidbody>().velocity * rollToForward, new Vector3(1, 0, 1));

            //Outside ground clamp
            float distanceToCentre = Vector3.Distance(rollToArea.position, Vector3.zero);
            // A point beyond the ground's radius, measured from the world origin, is pulled
            // straight back onto the edge: radius 70 and a point at (100,0,0) move by 30 to
            // (70,0,0).
            if (distanceToCentre > ground.localScale.x / 2)
            {
                Vector3 dirBackToCentre = Vector3.zero - rollToArea.position;
                dirBackToCentre = dirBackToCentre.normalized;
                dirBackToCentre *= distanceToCentre - (ground.localScale.x / 2);
                rollToArea.position += dirBackToCentre;
            }
        }
        
        
        List<float> rankedDistances = new List<float>();
        for(int i = 0; i < fielders.Count; i++)
        {
            // Fielders are ranked by the sum of their distances to rollToArea and to ballLandZone.
            float dist1 = Vector3.Distance(fielders[i].transform.position, rollToArea.position);
            float dist2 = Vector3.Distance(fielders[i].transform.position, ballLandZone.position);
			// Each fielder is inserted before the first one farther away, so rankedFielderIndices[0] is the
			// closest and the rest follow in order of distance.
			int rank = rankedDistances.FindIndex(r => r > dist1 + dist2);
			// No farther entry means this fielder goes last; on ties, earlier fielders stay ahead.
			if (rank < 0)
				rank = rankedDistances.Count;
			rankedDistances.Insert (rank, dist1 + dist2);
			rankedFielderIndices.Insert (rank, i);
		}
	}



    /// <summary>
    /// Each child, keeper and bowler included, runs to a spot 2 units short of gatherPoint on its
    /// own line to it.
    /// </summary>
    public void SetGatherPoint(Transform gatherPoint)
    {
        foreach (Transform child in transform)
        {
            FielderRunTo frt = child.GetComponent<FielderRunTo>();
            
            Vector3 offset = (gatherPoint.position - child.position);
            // Example: a child at (0,0,0) and a gather point at (10,0,0) give offset (10,0,0) and
            // a target of (8,0,0).
            frt.StartGatherTo(gatherPoint.position - offset.normalized * 2);
        }
    }
}
