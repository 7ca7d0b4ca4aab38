/*
 * Downloads a plain-text version note when the object starts and shows the installed version with
 * a coloured status. The status is red when the request fails, orange with the newer number when
 * the file reports a version above PlayerData.gameVersion, and green otherwise. Only the
 * newer-version case shows the details text and the notifier.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CheckVersionOnline : MonoBehaviour {
	
	public string textFromWWW;

	public Text versionText;
	public Text versionTextDetails;

	public GameObject updateNotifier;

	private string url = "http://updates.example/temp/latestupdate.txt"; 
	
	void Start ()
	{
		StartCoroutine(GetTextFromWWW());
	}
	
	/// <summary>
	/// Runs as a coroutine: yielding the WWW object pauses it until the download finishes or fails.
	/// </summary>
	IEnumerator GetTextFromWWW()
	{
		WWW www = new WWW(url);
		yield return www;

        bool needToUpdate = false;

		if(www.error != null)
		{
			Debug.Log("Ooops, something went wrong...");
			versionText.text = ("VERSION " + PlayerData.gameVersion) + "\n" + "<color='red'>UPDATE CHECK FAILED</color>";
		}else{
			//Split the string up into latest version and update details

			textFromWWW = www.text;
			// "|"[0] is the '|' character. The file is expected to hold an integer version, then
			// '|', then the details text, for example "14|New teams".
			string[] splitString = textFromWWW.Split("|"[0]);

			// int.Parse throws on a non-numeric first part, and splitString[1] throws when there
			// is no '|'. Either error ends the coroutine with versionText left unchanged.
			int latestVersion = int.Parse(splitString[0]);
			string latestVersionDetails = splitString[1];

			// Only a strictly higher number counts. With gameVersion 12, "14|..." gives orange
			// "LATEST UPDATE IS 14", while "12|..." or lower shows green UP-TO-DATE.
			if(latestVersion > PlayerData.gameVersion)
			{
				needToUpdate = true;

				versionTextDetails.text = latestVersionDetails;

				//Switch on notifier
				updateNotifier.SetActive(true);
			}
			
			if(needToUpdate)
			{
				//Place text about notifier
				versionText.text = ("VERSION " + PlayerData.gameVersion) + "\n" + "<color='orange'>LATEST UPDATE IS " + latestVersion + "</color>";
			}else{
				//Place text about notifier
				versionText.text = ("VERSION " + PlayerData.gameVersion) + "\n" + "<color='green'>UP-TO-DATE</color>";
			}
		}
		
		
	}
}
