/*
 * Loads squad data and announces it through the static OnLoadedData event. Awake loads the save
 * once and then starts OfflineLoad, which parses the bundled text asset. GetTextFromWWW compares
 * an online version number with the saved one, fetches the full file only when it is newer, falls
 * back to saved or bundled text, and raises the same event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TeamsData : MonoBehaviour
{

    public TextAsset dataFile;

    public string url = "http://www.squad-host.example/temp/playerData.csv";
    public string url_version = "http://www.squad-host.example/temp/playerDataVersion.txt";

    public delegate void LoadedData();
    public static event LoadedData OnLoadedData;

    void Awake()
    {
        // The saved state is loaded at most once, as guarded by SaveLoad.__hasLoaded.
        if (!SaveLoad.__hasLoaded)
            SaveLoad.Load();
        StartCoroutine(OfflineLoad());
    }

    IEnumerator OfflineLoad()
    {
        // The event is raised at the end of this coroutine, after a fixed update, so listeners
        // must subscribe before then.
        yield return new WaitForFixedUpdate();

        // Cleared so that only the bundled asset's text is parsed here, whatever squad data was
        // saved.
        PlayerData.squadData = null;
        DownloadTeamsData.DownloadFromFile(dataFile.text);

        OnLoadedData();

        yield return null;
    }

    /// <summary>
    /// Checks the online version number first and downloads the full squad file only when it is
    /// newer than the saved one. Any network error falls back to the saved squad, else the bundled
    /// text asset.
    /// </summary>
    IEnumerator GetTextFromWWW()
    {
        //  Check to see if we need to download anything new at all
        bool downloadOnlineData = true;
        // Starts at the saved version so that a failed version check leaves it unchanged.
        int onlineVersion = PlayerData.squadVersion;
        WWW wwwVersion = new WWW(url_version);
        yield return wwwVersion;
        if (wwwVersion.error != null)
        {
            downloadOnlineData = false;
            Debug.LogWarning("Using local squad data");
        }
        else
        {
            onlineVersion = DownloadTeamsData.ConvertString(wwwVersion.text);
            Debug.LogWarning("Online version " + onlineVersion + " vs local " +PlayerData.squadVersion);
            // An equal version counts as up to date, so only a strictly higher online number
            // triggers the download.
            if (PlayerData.squadVersion >= onlineVersion)
            {
                Debug.LogWarning("All up to date with version " + PlayerData.squadVersion);
                downloadOnlineData = false;
            }
        }

        Debug.LogWarning("Need to download squad data? " + downloadOnlineData);


        if (downloadOnlineData)
        {
            WWW www = new WWW(url);

            yield return www;
            if (www.error != null)
            {
                // Saved text under 10 characters is treated as absent and replaced by the bundled
                // asset.
                if (PlayerData.squadData == null || PlayerData.squadData.Length < 10)
                    PlayerData.squadData = dataFile.text;
                Debug.LogWarning("Squad download FAIL, Using local squad data");
            }
            else
            {
                PlayerData.squadData = www.text;
                // The version is stored and saved only after a successful download, so a failure
                // is retried on the next check.
                PlayerData.squadVersion = onlineVersion;
                SaveLoad.Save();
                Debug.LogWarning("Using online squad data");
            }
        }
        else if (PlayerData.squadData != null)
        {
            if (PlayerData.squadData.Length < 10)
            {
                PlayerData.squadData = dataFile.text;
                Debug.LogWarning("local squad data not found, loading from text asset");
            }
        }
        else
        {
            PlayerData.squadData = dataFile.text;
        }

        // Parsing is skipped when squad data has already been parsed, though the event is still
        // raised.
        if (!DownloadTeamsData.hasDownloadedData)
        {
            DownloadTeamsData.DownloadFromFile(PlayerData.squadData);
        }

        OnLoadedData();


    }
}
