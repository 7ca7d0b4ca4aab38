/*
 * Fills every device field with a fixed editor string, so an editor session serializes without
 * querying the device.
 */
using Torlara.Runtime.Info;

namespace Torlara.Runtime.Info
{
	internal class WinEditorSession : ASession
	{
		internal WinEditorSession(string gameID)
		{
			this.gameID = gameID;
			this.deviceIdentifier = "WinEditorIdentifier";
			this.googleAdID = "WinEditorGoogleAdID";
			this.deviceLanguage = "WinEditorDeviceLanguage";
			this.deviceType = "WinEditorDeviceType";
			this.deviceModel = "WinEditorDeviceModel";
			this.os = "WinEditorOS";
		}
	}
}
