using UnityEngine;

public class SendMail : MonoBehaviour {
	public void Send(){
		// Subject carries game version, OS and device model, separated by "|".
		Application.OpenURL ("mailto:feedback@studio.example?subject=Beta Feedback (version "+PlayerData.gameVersion+"|" +SystemInfo.operatingSystem+ "|" +SystemInfo.deviceModel+")" +
			"&body=Hi! My feedback is: ");
	}
}
