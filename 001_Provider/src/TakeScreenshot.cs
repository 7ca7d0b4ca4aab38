using UnityEngine;
using System.IO;

public class TakeScreenshot : MonoBehaviour {
	
	private int screenshotCount = 0;
	
	/// <summary>
	/// F9 saves a screenshot under the next name not already taken.
	/// </summary>
	void Update () {
		if (Input.GetKeyDown ("f9")) {
			
			string fileName;
			
			//Find next valid screenshot filename
			do {
				//Increment screenshotCount to try a different number
				screenshotCount++;
				
				fileName = "screenshot" + screenshotCount + ".png";
			} while (File.Exists (fileName));
			
			// Supersize 3 captures at three times the screen resolution.
			Application.CaptureScreenshot(fileName, 3);
		}
	}
}
