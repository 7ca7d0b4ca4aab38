using UnityEngine;

// The game's ad hub: fetches the server settings, then starts the ad networks they name.
public class SCAdvertisement : MonoBehaviour
{
    public static SCAdvertisement Instance;
    public static int adsShown;

    public string torlaraGameID;

    private Flymobber flymobber;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // The saved settings come with the profile, so it is loaded before the download.
        if (!SaveLoad.__hasLoaded)
            SaveLoad.Load();
        StartCoroutine(new ServerSettings().DownloadSettings(StartNetworks));
    }

    void StartNetworks()
    {
        if (IsOn(ServerSettings.ADVERTS))
        {
            flymobber = new Flymobber(ServerSettings.GetInt(ServerSettings.FLYMOB));
            RequestInterstitial();
        }
        if (IsOn(ServerSettings.TORLARA))
            Torlara.SDK.InitForAndroid(torlaraGameID);
    }

    static bool IsOn(string key)
    {
        bool on;
        return bool.TryParse(ServerSettings.Get(key), out on) && on;
    }

    public void RequestInterstitial()
    {
        if (flymobber != null && flymobber.ShouldRequest)
            flymobber.Request();
    }

    public void ShowInterstitial()
    {
        if (PlayerData.hasDisabledAds || flymobber == null || !flymobber.CanShow)
            return;
        flymobber.Show();
        adsShown++;
        RequestInterstitial();
    }
}
