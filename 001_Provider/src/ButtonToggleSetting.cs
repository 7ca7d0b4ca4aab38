/*
 * Keeps a UI label in step with a stored setting. Change sets the setting to a given value and
 * Toggle flips it; after either, every ToggleSoundSetting on this object is toggled and the label
 * is rewritten.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonToggleSetting : MonoBehaviour {

	public string settingName;

	public Text valueText;

	public int[] options = new int[]{ 0, 1 };
	public string[] toggleOptionStrings = new string[]{ "ON","OFF" };


	// Use this for initialization
	void Awake () {
		UpdateLabel ();
	}

	public void Change(int value) {
		SettingsOptions.SetSettingValue (settingName, value, options);

		var toggles = transform.GetComponents<ToggleSoundSetting> ();
		foreach (ToggleSoundSetting t in toggles)
			t.Toggle ();

		UpdateLabel();
	}

	public void Toggle() {
		SettingsOptions.ToggleSettingValue (settingName, options);

		var toggles = transform.GetComponents<ToggleSoundSetting> ();
		foreach (ToggleSoundSetting t in toggles)
			t.Toggle ();

		UpdateLabel();
	}

	private void UpdateLabel(){
		// The stored value is used directly as an index into toggleOptionStrings, so with the
		// defaults 0 shows "ON" and 1 shows "OFF".
		valueText.text = toggleOptionStrings[SettingsOptions.GetSettingValue(settingName,0)];
	}
}
