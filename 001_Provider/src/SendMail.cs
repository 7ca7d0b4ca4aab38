/*
 * Opens the mail client with a prefilled feedback email whose subject carries the game version, OS
 * and device model.
 */
using UnityEngine;

public class SendMail : MonoBehaviour {
	public void Send(){
		// Subject and body are escaped separately so spaces, pipes and parentheses survive inside
		// the mailto query.
		Application.OpenURL ("mailto:feedback@studio.example?subject=" + System.Uri.EscapeDataString("Beta Feedback (version "+PlayerData.gameVersion+"|" +SystemInfo.operatingSystem+ "|" +SystemInfo.deviceModel+")") +
			"&body=" + System.Uri.EscapeDataString("Hi! My feedback is: "));
	}
}
