/*
 * Sets global audio volume to zero or full at start from the muteAll setting.
 */
using UnityEngine;

public class SetMute : MonoBehaviour {

	// Use this for initialization
	void Start () {

        if (SettingsOptions.IsSettingActive("muteAll"))
        {
            AudioListener.volume = 0f;
        }
        else
        {
            AudioListener.volume = 1f;
        }
	}

}
