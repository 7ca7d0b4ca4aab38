/*
 * Holds game and ad configuration as string key/value pairs, where values from a remote text file
 * override built-in defaults. DownloadSettings runs as a Unity coroutine. If more than ten minutes
 * have passed since the last successful fetch, it downloads the file; otherwise it rebuilds the
 * shared settings dictionary from PlayerPrefs. Either way it ends in DownloadEnded, which runs the
 * callback it was handed. Get and its int wrappers read the static settings first and fall back to
 * standardSettings, so they work before any download finishes.
 */
using System;
using System.Collections.Generic;

public class ServerSettings 
{
	public const string FYBER = "fybe";
	public const string SUPERSONIC = "supsoni";
	public const string ADMOB = "admo";
	public const string FLYMOB = "fmo";
	public const string FLYMOBPRIORITY = "fmp";
	public const string FLYMOBREQUESTPERCENT = "frp";


	public const string TORLARA = "plak";
	public const string ADMODULUS = "admodulo";
	public const string ADVERTS = "adv";
	public const string ADOVERMODULUS = "adovrmodulo";

	public const string MATCHESBEFOREADSINGAME = "mbaig";
	public const string INNINGSBEFOREFIRSTAD = "ibfa";
	public const string COINSMULTIPLIER = "cdl";
	public const string ADSAFTERMATCHMODULO = "afm";
	public const string BATTERHIGHSCORETHRESHOLD = "wt20hsthre";
   
	public string settingsURL = "http://settings-host.example/temp/set.txt";    // Get initial information on settings to decide if everything is fine for server calls to
	/// <summary>
	/// Static, so every instance and caller shares one copy, and a later load replaces an earlier
	/// value under the same key.
	/// </summary>
	public static Dictionary<string, string> settings = new Dictionary<string, string>();
	/// <summary>
	/// Defaults that Get uses when settings lacks a key; every key constant above has an entry
	/// here, so Get never misses on them.
	/// </summary>
	public static Dictionary<string, string> standardSettings = new Dictionary<string, string>()
	{
		{ "version", "2" }     // Current build version

		, { TORLARA, "false" }    
		, { ADVERTS, "true" }
		, { ADMODULUS, "1"}    
		, { SUPERSONIC , "YOUR_SUPERSONIC_APP_KEY" }
		, { ADMOB,  "YOUR_ADMOB_AD_UNIT_ID"}
		, { FYBER, "YOUR_FYBER_APP_ID" }
		, { FLYMOB, "YOUR_FLYMOB_ZONE_ID" }
		, { FLYMOBPRIORITY, "true" }
		, { FLYMOBREQUESTPERCENT, "0.5" }
		, { ADOVERMODULUS, "2" }
		
		, { MATCHESBEFOREADSINGAME, "3" }
		, { INNINGSBEFOREFIRSTAD, "0" }
		, { COINSMULTIPLIER, "2" }

		, { ADSAFTERMATCHMODULO, "1" }

		, {BATTERHIGHSCORETHRESHOLD, "30"}
	};
	/// <summary>
	/// Stored by DownloadSettings and invoked by DownloadEnded at the end of both paths, whether
	/// the fetch succeeded, failed or was skipped.
	/// </summary>
	Action afterDownload;
	public void DownloadEnded(bool isComplete)
	{
		if (afterDownload != null)
		{
			afterDownload.Invoke();
		}
	}
	/// <summary>
	/// A key missing from both dictionaries throws KeyNotFoundException, because the fallback uses
	/// the indexer.
	/// </summary>
	internal static string Get(string settingKey)
	{
		if (settings.ContainsKey(settingKey))
		{
			return settings[settingKey];
		}
		else
		{
			return standardSettings[settingKey];
		}
	}
	public static int GetInt(string settingKey)
	{
		int val;
		// TryParse leaves val at 0 when the text is not an integer, so "abc" and "0.5" both return
		// 0.
		int.TryParse(Get(settingKey), out val);
		return val;
	}
	public static int GetIntOne(string settingKey)
	{
		int val;
		int.TryParse(Get(settingKey), out val);
		// Turns 0 and unparsable text into 1, so the result is never zero; "3" stays 3 and "-2"
		// stays -2.
		if (val == 0)
		{
			val = 1;
		}
		return val;
	}

	public System.Collections.IEnumerator DownloadSettings(Action afterDownload)
	{
		this.afterDownload = afterDownload;

		UnityEngine.Debug.Log("Download begin");
		// Check version of settings
		int localVersion = UnityEngine.PlayerPrefs.GetInt("ServerSettingVersion", 0);
		int lastDownloadTime = UnityEngine.PlayerPrefs.GetInt("ServerSettingDownloadTime");
		UnityEngine.Debug.LogWarning("Download server settings, current version " + localVersion);
		int onlineVersion = localVersion;
		bool success = false;

		// Both times are minutes since 1970 UTC, so a fetch days ago, or none yet (0), counts as long
		// ago. Abs makes a stored time later than now count as elapsed.
		int howLongSince = UnityEngine.Mathf.Abs(lastDownloadTime - (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMinutes);
		UnityEngine.Debug.LogWarning("Last downloaded : " + howLongSince + " min ago");
		// Fetches only when more than ten minutes have passed; a stored time of 1000 with now at
		// 1005 gives 5 and takes the PlayerPrefs path.
		if (howLongSince > 10)
		{
			UnityEngine.Debug.LogWarning("Trying to download settings data");
			UnityEngine.WWW www = new UnityEngine.WWW(settingsURL);
			UnityEngine.Debug.LogWarning(www.progress*100f + "% downloaded");
			yield return www;
			UnityEngine.Debug.LogWarning("Version date server connection complete");
			if (www.error != null)
			{
				success = false;
				UnityEngine.Debug.LogWarning("Using local server settings, error: " + www.error);
			}
			else
			{
				success = true;
				// Seperate text into key/value pairs
				string[] keysAndValues = www.text.Split('\n');
		
				for (int i = 0; i < keysAndValues.Length; i++)
				{
					// Only the first two comma-separated fields are used; lines without a comma,
					// blank ones included, are skipped.
					string[] kvp = keysAndValues[i].Split(',');
					if (kvp.Length < 2)
					{
						continue;
					}
					string key = kvp[0];
					string value = kvp[1];

					UnityEngine.Debug.Log("SETTING : " + key + " : " + value);

					if (settings.ContainsKey(key))
					{
						settings[key] = value;
					}
					else
					{
						settings.Add(key, value);
					}
					// Each value is also saved under its own key, so the skip path can restore it
					// later without a network call.
					UnityEngine.PlayerPrefs.SetString(key, value);
				}

				// Needs an integer version entry in settings; int.Parse throws otherwise, before
				// the version and download time are stored.
				onlineVersion = int.Parse(settings["version"]);

				UnityEngine.Debug.LogError("Online version " + onlineVersion  + " vs local " + localVersion);
				if (localVersion >= onlineVersion)
				{
					UnityEngine.Debug.LogWarning("All up to date with version " + localVersion);
				}

				UnityEngine.PlayerPrefs.SetInt("ServerSettingVersion", onlineVersion);
				// The time is recorded only after a successful fetch, so a failed one is retried
				// on the next call.
				UnityEngine.PlayerPrefs.SetInt("ServerSettingDownloadTime", (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMinutes);
			}
		}
		else
		{
				UnityEngine.Debug.LogError("Too soon since last download, skipping and loading from PlayerPrefs");
				// Differences are gathered first and applied after the loop, because changing
				// settings while enumerating it would throw.
				Dictionary<string, string> changes = new Dictionary<string, string>();

				foreach (var kvp in settings)
				{
					if(!UnityEngine.PlayerPrefs.HasKey(kvp.Key))
					{
						UnityEngine.PlayerPrefs.SetString(kvp.Key, kvp.Value);
					}

					if (settings[kvp.Key] != UnityEngine.PlayerPrefs.GetString(kvp.Key))
					{
						changes.Add(kvp.Key, UnityEngine.PlayerPrefs.GetString(kvp.Key));
					}
				}

				foreach (var kvp in changes)
				{
					UnityEngine.Debug.Log("\tGET : " + kvp.Key + " : " + settings[kvp.Key] + ", SET: " + UnityEngine.PlayerPrefs.GetString(kvp.Key));
					settings[kvp.Key] = UnityEngine.PlayerPrefs.GetString(kvp.Key);
				}

				// Settings start empty when no profile was saved, so every setting the game reads is
				// restored from the values the last download stored.
				foreach (var kvp in standardSettings)
				{
					if (!settings.ContainsKey(kvp.Key) && UnityEngine.PlayerPrefs.HasKey(kvp.Key))
					{
						settings[kvp.Key] = UnityEngine.PlayerPrefs.GetString(kvp.Key);
					}
				}
		}
		
		DownloadEnded(success);
	}
}
