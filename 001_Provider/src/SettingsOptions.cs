using UnityEngine;

public static class SettingsOptions
{
	public static bool IsSettingActive(string key)
	{
		return GetSettingValue(key, 0) != 0;
	}

	public static int GetSettingValue(string key, int defaultValue)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) : defaultValue;
	}

	// With options, a value outside them is stored as the first option.
	public static void SetSettingValue(string key, int value, int[] options = null)
	{
		if (options != null && System.Array.IndexOf(options, value) < 0)
			value = options[0];
		PlayerPrefs.SetInt(key, value);
	}

	// Steps to the option after the stored one, wrapping round; unset counts as the first option, an unknown value goes to it.
	public static void ToggleSettingValue(string key, int[] options)
	{
		int i = System.Array.IndexOf(options, GetSettingValue(key, options[0]));
		SetSettingValue(key, options[(i + 1) % options.Length], options);
	}

	public static void sDeleteTournament(int id)
	{
		PlayerData.DeleteTournament(id);
		SaveLoad.Save();
	}

	public static void sDeleteSequence(string id)
	{
		PlayerData.DeleteSequenceMatches(id);
		SaveLoad.Save();
	}

	public static void sDeleteAllTournaments()
	{
		PlayerData.DeleteAllTournaments();
		SaveLoad.Save();
	}
}
