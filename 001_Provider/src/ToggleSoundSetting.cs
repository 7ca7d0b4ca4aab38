/*
 * Starts or stops an audio source from a named setting: active stops it, inactive plays it.
 */
using UnityEngine;

public class ToggleSoundSetting : MonoBehaviour {

    public AudioSource source;
    public string setting = "MuteSFX";

    public void Toggle()
    {
        if (SettingsOptions.IsSettingActive(setting))
        {
            source.Stop();
        }
        else
        {
            source.Play();
        }
    }
}
