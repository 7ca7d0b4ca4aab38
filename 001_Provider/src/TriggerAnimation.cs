using UnityEngine;

public class TriggerAnimation : MonoBehaviour {

    public Animator animator;
    public string animationName;
    public Animation animation;
    public string animationonName;

    public bool onAwake;

    public float wait = -4.5f;
    public float animSpeed = -1;

    bool isCountingDown = true;

	// Use this for initialization
    void Awake()
    {
        if (onAwake)
        {
            Trigger();
            isCountingDown = wait > 0;
        }

    }

    /// <summary>
    /// Counts wait down to zero, fires Trigger once, then parks wait at -5 so the else branch never
    /// matches again. A starting wait of -5 or lower never fires, nor does one of zero or below
    /// once onAwake fired.
    /// </summary>
    void Update()
    {
        if (isCountingDown)
        {
            if (wait > 0)
                wait -= Time.deltaTime;
            else if (wait > -5)
            {

                Trigger();
                wait = -5;
                isCountingDown = false;
            }
        }
    }

    /// <summary>
    /// Sets the animator trigger and plays the legacy clip when each is assigned. animSpeed of -1
    /// means the clip keeps its own speed.
    /// </summary>
    public void Trigger()
    {
        if (animator)
        {
            animator.SetTrigger(animationName);
        }

        Debug.LogWarning("TRIGGER ANIMATION");

        if (animation)
        {
            animation.Play(animationonName);
            if (animSpeed != -1)
                animation[animationonName].speed = animSpeed;
        }
    }
}
