/*
 * Turns a hit on the stumps into one bowled wicket per ball, and only while the ball is neither
 * being bowled nor dead. It stops the ball, knocks the stumps over and plays a sound unless the
 * MuteSFX setting is on. Reset re-arms it and restores the stumps.
 */
using UnityEngine;

public class StumpsParent : MonoBehaviour
{

	public MatchReferee referee;
	public BallStatus ballStatus;
	public StumpsReset reset;
	bool hasTriggeredThisBall;
	public AudioSource sfx;

	public void Reset ()
	{
		hasTriggeredThisBall = false;
		reset.Reset ();
	}

	public void Trigger ()
	{
		if (referee && !hasTriggeredThisBall && ballStatus.GetBallState () != BallStatus.BallState.Bowling && ballStatus.GetBallState () != BallStatus.BallState.Dead) {
			referee.currentBall.GetComponent <Rigidbody> ().velocity = Vector3.zero;
			ballStatus.SetBallState (BallStatus.BallState.Dead);
			referee.WicketFall (WicketType.Bowled, null);
			reset.Explode (referee.currentBall.GetComponent <Rigidbody> ());
			// This flag blocks further wickets from other bail contacts until Reset clears it.
			hasTriggeredThisBall = true;

			if (sfx != null && !SettingsOptions.IsSettingActive ("MuteSFX"))
				sfx.Play ();
		}
	}
}
