/*
 * Controls a dialog box with a header, a body, an optional CR button and an affirmative button,
 * plus a label with the signed-in user's name. The detailed ShowDialogueBox stores an optional
 * callback and shows the affirmative button only when one is given. Affirmative runs that callback
 * once, clears it and hides the box. Start fills the name label from Social.localUser when
 * PlayerData.signedInToGoogle is true, and otherwise shows that no one is signed in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class Superbar : MonoBehaviour {

	// Dialog box.
	public Text header;
	public Text dialog;
	public GameObject dialogBox;

	public Button getCRButton;
	public Button affirmativeButton;

	public System.Action onHideDialogBox;

	/////// VARIABLES PERTAINING TO USER INFO
	private string UserName;
	private string UserID;

	//The signed in user's profile picture
	private Texture2D ProfilePic;

	public Text profileName;

	/// <summary>
	/// This overload leaves the header, the text, the affirmative button and the stored callback as
	/// they were.
	/// </summary>
	public void ShowDialogueBox () {
		dialogBox.SetActive (true);
		getCRButton.gameObject.SetActive (true);
	}

	public void ShowDialogueBox (string headerText, string dialogText, bool showCRButton = false, System.Action actionHideDialog = null)
	{
		onHideDialogBox = actionHideDialog;
		Debug.Log ("Affirmative1: " + (onHideDialogBox != null));
		affirmativeButton.gameObject.SetActive (onHideDialogBox != null);

		dialogBox.SetActive (true);
		header.text = headerText;
		dialog.text = dialogText;
		getCRButton.gameObject.SetActive (showCRButton);
	}

	/// <summary>
	/// Hiding does not clear onHideDialogBox; only Affirmative or the next detailed ShowDialogueBox
	/// replaces it.
	/// </summary>
	public void HideDialogueBox () {
		affirmativeButton.gameObject.SetActive (false);
		dialogBox.SetActive (false);
	}

	public void Affirmative ()
	{
		Debug.Log ("Affirmative2: " + (onHideDialogBox != null));
		if (onHideDialogBox != null)
		{
			onHideDialogBox.Invoke ();
			onHideDialogBox = null;
		}
		HideDialogueBox ();
	}

	void Start () {
		ShowProfilePicture (PlayerData.signedInToGoogle);
	}

	/////// Shows the signed in user's name, or that no one is signed in
	public void ShowProfilePicture (bool success) 
	{
		if (success)
		{
			if (Social.localUser != null)
			{
				UserName = Social.localUser.userName;
				UserID = Social.localUser.id;

				if (profileName != null)
					profileName.text = UserName;
			}
		}
		else
		{
			//If login was fail
			if (profileName != null)
				profileName.text = "Not signed in";
			//Just send out a warning 
			Debug.LogWarning ("Failed to authenticate");
		}
		
	}

}
