/*
 * Fills the session's device fields from Unity SystemInfo, and takes the language from the default
 * Java locale.
 */
using Torlara.Runtime.Info;
using UnityEngine;

namespace Torlara.Runtime.Info
{
	internal class AndroidSession : ASession
	{
		internal AndroidSession (string gameID)
		{
			this.gameID = gameID;
			this.deviceIdentifier = SystemInfo.deviceUniqueIdentifier;
			this.googleAdID = "dummyGoogleAdID";
			try
			{
				this.deviceLanguage = new AndroidJavaClass("java.util.Locale").CallStatic<AndroidJavaObject>("getDefault").Call<string>("getLanguage");
			}
			catch
			{
				// Any failure of the Java locale call leaves the fixed marker "**" in place of the
				// language code.
				this.deviceLanguage = "**";
			}
			this.deviceType = SystemInfo.deviceType.ToString ();
			this.deviceModel = SystemInfo.deviceModel;
			this.os = SystemInfo.operatingSystem;
		}
	}
}
