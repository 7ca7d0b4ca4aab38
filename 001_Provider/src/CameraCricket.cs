/*
 * Moves a cricket camera between preset shots. Each Switch method picks a position, a look-at
 * target and a field of view for the chosen angle. Update then eases the camera toward that
 * position and aims it at the target every frame. The angle is kept in PlayerPrefs. A countdown in
 * lookAway moves the before-bowling, out-walk and celebrate shots on to the bowling shot once it
 * runs out.
 */
using UnityEngine;

public class CameraCricket : MonoBehaviour {
	
	public Transform lookat_BeforeBowling;
	public Transform position_BeforeBowling;

	public Transform lookat_Bowling;
	public Transform position_Bowling;

	public Transform lookat_AfterBowl;
	public Transform position_AfterBowl;

	public Transform lookat_OutWalk;
	public Transform position_OutWalk;

	public Transform lookat_Celebrate;
	public Transform position_Celebrate;

	public Transform lookat_Bowling_BehindBatter;
	public Transform position_Bowling_BehindBatter;

	public Camera cam;

	public CameraAngle angle;

	public enum CameraAngle{
		TVStyle,
		BehindBatter
	}

	public float lookLerp = 2f;
	public float lookAwayTime = 10f;
	/// <summary>
	/// Seconds left before Update switches to the bowling shot. Zero or less means no switch is
	/// pending.
	/// </summary>
	private float lookAway = -1f;

	private Transform lookT, posT;
	private Vector3 curLook;

	// Use this for initialization
	void Start () {
		LoadCameraAngle ();
	}

	/// <summary>
	/// Loads the camera angle from the player preferences, where the player's chosen camera angle is stored.
	/// </summary>
	public void LoadCameraAngle(){
		// An unset key reads as 0, which is TVStyle. An index that matches no case leaves angle
		// unchanged.
		int angleIndex = PlayerPrefs.GetInt("cameraAngle");

		switch(angleIndex){
		case (int)CameraAngle.TVStyle:
			angle = CameraAngle.TVStyle;
			break;
		case (int)CameraAngle.BehindBatter:
			angle = CameraAngle.BehindBatter;
			break;
		}
	}

	public void SaveCameraAngle(){
		switch (angle) {
		case CameraAngle.TVStyle:
			PlayerPrefs.SetInt("cameraAngle",(int)CameraAngle.TVStyle);
			break;
		case CameraAngle.BehindBatter:
			PlayerPrefs.SetInt("cameraAngle",(int)CameraAngle.BehindBatter);
			break;
		}
	}

	/// <summary>
	/// An index outside the enum keeps the current angle, but that angle is still saved.
	/// </summary>
	public void ChooseCameraAngle(int angleIndex){
		switch (angleIndex) {
		case (int)CameraAngle.TVStyle:
			angle = CameraAngle.TVStyle;
			break;
		case (int)CameraAngle.BehindBatter:
			angle = CameraAngle.BehindBatter;
			break;
		}

		SaveCameraAngle ();
	}

	public void ToggleCameraAngle(){
		switch (angle) {
		case CameraAngle.TVStyle:
			angle = CameraAngle.BehindBatter;
			break;
		case CameraAngle.BehindBatter:
			angle = CameraAngle.TVStyle;
			break;
		}

		SaveCameraAngle ();
	}

	public void Reset(){
		// Both components must be present, or neither is disabled.
		if(GetComponent<SmootherLookAt>() && GetComponent<RotateAroundSpaceship>()){
			GetComponent<SmootherLookAt>().enabled = false;
			GetComponent<RotateAroundSpaceship>().enabled = false;
		}

		SwitchToBeforeBowling ();
	}

	// Update is called once per frame
	void Update () {

		if (posT != null) {
			// Each frame closes a fraction lookLerp * deltaTime of the gap, about 3% at 60 fps
			// with the default of 2, so the camera slows as it nears its target.
			transform.position = Vector3.Lerp (transform.position, posT.position, lookLerp * Time.deltaTime);
		}

		if (lookT != null) {
			curLook = lookT.position;
			// Aiming is immediate, not smoothed, so a new look target snaps into view.
			transform.LookAt (curLook);
		}

		if (lookAway > 0) {
			lookAway -= Time.deltaTime;

			// Only a countdown that started above zero can trigger this, and it fires once,
			// because SwitchToBowling sets lookAway to -1.
			if (lookAway <= 0) {
				SwitchToBowling ();
			}
		}
	}

	public void NewLook(Transform newObject){
		lookT = newObject;
	}

	public void NewPos(Transform t){
		posT = t;
	}

	public void SwitchToBeforeBowling(){
		switch (angle) {
		case CameraAngle.TVStyle:
			posT = position_BeforeBowling;
			lookT = lookat_BeforeBowling;
			cam.fieldOfView = 35f;
			break;
		case CameraAngle.BehindBatter:
			posT = position_Bowling_BehindBatter;
			lookT = lookat_Bowling_BehindBatter;
			cam.fieldOfView = 70f;
			break;
		}

		// One second after this shot is chosen, Update moves on to the bowling shot.
		lookAway = 1f;
	}

	public void SwitchToBowling(){
		switch (angle) {
		case CameraAngle.TVStyle:
			posT = position_Bowling;
			lookT = lookat_Bowling;
			cam.fieldOfView = 25f;
			break;
		case CameraAngle.BehindBatter:
			posT = position_Bowling_BehindBatter;
			lookT = lookat_Bowling_BehindBatter;
			cam.fieldOfView = 70f;
			break;
		}

		// Setting -1 cancels any pending countdown, so this shot stays until another switch.
		lookAway = -1f;
	}

	public void SwitchToAfterBowl(){
		switch (angle) {
		case CameraAngle.TVStyle:
			posT = position_AfterBowl;
			lookT = lookat_AfterBowl;
			cam.fieldOfView = 25f;
			break;
		case CameraAngle.BehindBatter:
			posT = position_Bowling_BehindBatter;
			lookT = lookat_Bowling_BehindBatter;
			cam.fieldOfView = 70f;
			break;
		}

		lookAway = -1f;
	}


	public void SwitchToOutWalk(Transform _lookAt){
		posT = position_OutWalk;

		// A null target falls back to the default out-walk look-at.
		if (_lookAt != null) {
			lookT = _lookAt;
		} else {
			lookT = lookat_OutWalk;
		}
		// The out-walk shot holds for lookAwayTime seconds, 10 by default, before returning to the
		// bowling shot.
		lookAway = lookAwayTime;
		cam.fieldOfView = 35f;
	}

	public void SwitchToCelebrate(){
		posT = position_Celebrate;
		lookT = lookat_Celebrate;
		lookAway = lookAwayTime;
		cam.fieldOfView = 35f;
	}
}
