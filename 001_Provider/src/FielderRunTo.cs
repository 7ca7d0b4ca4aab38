/*
 * Moves one fielder across the ground toward a target and keeps his facing and animation in step,
 * using legacy Animation clips, an Animator, or both when assigned. Reset restores the stored
 * start pose and player labels between balls. StartRunningTo or StartGatherTo then sets a target,
 * and Update moves the fielder only while isRunning is true and disabled is false, after a
 * reaction delay taken from the linked FielderStopBall. Disable, CatchBall and DropCatch stop
 * movement by setting disabled, which only Reset and StartGatherTo clear.
 */
using UnityEngine;

/// <summary>
/// Script that handles character states and movements
/// </summary>
public class FielderRunTo : MonoBehaviour
{

    public Vector3 runToPosition; // Position of where we are running to (usually the point where the ball stopped)
    public float runSpeed = 3f; // Speed that we are running at
    public bool isRunning;    // Is this character actually running

    public SphereCollider boundaryCollider;

    private bool isKeeper;
    public FielderStopBall stopBall;

    private Vector3 resetPosition;
    private Quaternion resetRotation;
    private bool disabled; // If the fielder has been disabled (and has stopped, caught a ball etc..) then we can't edit his position any more
    private bool hasSetTrigger;

    private bool reactionGiven = false;
    private float reactionWaiting = 0.7f;
    public Animation anims;
    public Animator animator;
    private bool gather;

    public Cricketer myCricketer;
    public TextMesh nameTag;
    public TextMesh kitName;
    public TextMesh kitNumber;

    void Start()
    {
        // Start assigns these unconditionally, so a SetResetPosition call made before Start is
        // overwritten.
        resetPosition = transform.position;
        resetRotation = transform.rotation;

        if (anims != null)
        {
            anims["Running"].speed = 2f;
            anims["CatchCelebrate"].speed = 1.5f;
            anims["CatchDrop"].speed = 1.5f;
        }
    }

    public void Reset(Vector3 facePosition, Cricketer c, bool keeper)
    {
        if (anims != null)
        {
            anims.CrossFade("Waiting", 0);
        }
        isRunning = false;
        disabled = false;
        transform.position = resetPosition;
        transform.rotation = resetRotation;
        isKeeper = keeper;
        myCricketer = c;
        // With a null player the name labels keep their previous text. nameTag must be assigned
        // whenever a player is passed.
        if (c != null)
        {
            nameTag.text = c.PrefName().ToUpper();
            if (kitName)
            {
                kitName.text = c.PrefName().ToUpper();
            }
            if (kitNumber)
            {
                kitNumber.text = c.kitNumber + "";
            }
        }
        // Clearing this lets the next StartRunningTo reload the reaction delay.
        reactionGiven = false;
        ResetRotationFaceBatter(facePosition);
        stopBall.Reset();

    }

    public void SetResetPosition(Transform spot)
    {
        resetPosition = spot.position;
        resetRotation = spot.rotation;
    }

    // Points the character at the batter, usually called when the ball is dead, and before a new ball is started
    public void ResetRotationFaceBatter(Vector3 facePosition)
    {
        // The y component is dropped, so only the horizontal bearing counts. Atan2(x, z) makes +z
        // zero degrees, so a batter straight along +x gives a yaw of 90.
        Vector3 relativePos = Vector3.Scale(new Vector3(1, 0, 1), facePosition - transform.position).normalized;
        transform.rotation = Quaternion.Euler(new Vector3(0,
               Mathf.Atan2(relativePos.x, relativePos.z) * Mathf.Rad2Deg, 0));

        if (anims != null)
        {
            anims.CrossFade("Waiting");
        }
    }




    void Update()
    {
        if (isRunning && !disabled)
        {
            // Movement waits until the reaction countdown goes below zero, but the turning and
            // animation checks below still run meanwhile.
            if (reactionWaiting < 0)
            {

                // Aims one unit short of the target, along the line from the fielder: from (0,0,0)
                // toward (10,0,0) the aim point is (9,0,0). Y is then forced to zero.
                Vector3 newPosition = Vector3.MoveTowards(transform.position, runToPosition - (runToPosition - transform.position).normalized, runSpeed * Time.deltaTime);
                newPosition.Scale(new Vector3(1, 0, 1));
                transform.position = newPosition;

            }
            else
            {
                reactionWaiting -= Time.deltaTime;
            }
            if ((Vector3.Distance(runToPosition, transform.position)) > 1)
            {
                transform.rotation = Quaternion.Euler(new Vector3(0,
                Mathf.Atan2(runToPosition.x - transform.position.x, runToPosition.z - transform.position.z) * Mathf.Rad2Deg, 0));

            }
            else
            {
                // Within one unit, the Atan2 turn is replaced by LookAt at the fielder's own
                // height.
                transform.LookAt(new Vector3(runToPosition.x, transform.position.y, runToPosition.z));
            }
            if (!hasSetTrigger)
            {
                if (gather)
                {

                    // In gather mode, the celebration starts inside a squared distance of 30,
                    // about 5.5 units.
                    if ((runToPosition - transform.position).sqrMagnitude < 30)
                    {
                        if (animator != null)
                        {
                            animator.SetTrigger("Celebratorrr");
                            gather = false;
                            hasSetTrigger = true;
                        }
                        if (anims != null)
                        {
                            anims.CrossFade("CatchCelebrate");
                        }
                    }
                }
                else
                {
                    // A normalized vector has squared length 1, so this is 1.7 (about 1.3 units)
                    // whenever the fielder is off the target. It is 0 when he is exactly on the
                    // target, where the test below cannot pass.
                    float distanceThreshold = (runToPosition - transform.position).normalized.sqrMagnitude * 1.7f;
                    if ((runToPosition - transform.position).sqrMagnitude < distanceThreshold)
                    {
                        if (animator != null)
                        {
                            animator.SetBool("Running", false);
                            animator.SetTrigger("Wait");
                            // hasSetTrigger is only set when an Animator exists, so with legacy
                            // clips alone the Waiting cross-fade repeats each frame inside the
                            // threshold.
                            hasSetTrigger = true;
                        }
                        if (anims != null)
                        {
                            anims.CrossFade("Waiting",0);
                        }
                    }
                }
            }
        }
    }

    public void StartRunningTo(Vector3 position, bool gatherBall = false)
    {
        isRunning = true;
        runToPosition = position;
        if (anims != null)
        {
            anims.CrossFade("Running");
        }
        gather = gatherBall;
        hasSetTrigger = false;
        // Only the first run after Reset gets the reaction delay; later retargets keep whatever
        // countdown is left.
        if (!reactionGiven)
        {
            reactionWaiting = stopBall.reactionTime;
            reactionGiven = true;
        }
    }
    public void StartRunningAtSpeed(Vector3 offset)
    {
        // Targets the point at the given offset from the current position.
        StartRunningTo(transform.position+offset);
    }

    public void StartGatherTo(Vector3 position)
    {
        if (anims != null)
        {
            anims.CrossFade("Running");
        }
        isRunning = false;
        // Clearing disabled lets a fielder stopped by Disable or CatchBall run again.
        disabled = false;
        StartRunningTo(position, true);
    }

    public void Disable()
    {
        if (anims != null)
        {
            anims.CrossFade("Waiting", 0);
        }
        if (!disabled)
        {
            disabled = true;
            isRunning = false;

        }
    }

    public void CatchBall(Vector3 ballPos)
    {
        // A fielder who is already disabled does not turn or celebrate; DropCatch below has no
        // such check.
        if (!disabled)
        {
            transform.LookAt(new Vector3(ballPos.x, transform.position.y, ballPos.z));
            disabled = true;
            isRunning = false;
            if (anims != null)
            {
                anims.CrossFade("CatchCelebrate",0);
            }
        }
    }
    public void DropCatch(Vector3 ballPos)
    {
        transform.LookAt(new Vector3(ballPos.x, transform.position.y, ballPos.z));
        disabled = true;
        isRunning = false;
        if (anims != null)
        {
            anims.CrossFade("CatchDrop",0);
        }
    }
}
