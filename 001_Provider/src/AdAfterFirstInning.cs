/*
 * Counts finished first innings in a static counter and, on some of them, shows an interstitial ad
 * before moving to the next scene through OnClickGoScene. Trigger can be called by another event
 * or fired once by the Update countdown when useWait is set.
 */
using UnityEngine;

public class AdAfterFirstInning : MonoBehaviour {

	//every two matches
	public static int timesFinishedFirstInning;

	//the number of ads in this session
    public static int adsInSession = 0;

    //wait for the specified amount of time instead of a trigger from another event
    public bool useWait = false;
    public float waitTime = 6;

    /// <summary>
    /// Requests the interstitial when the object wakes, before Trigger can show it.
    /// </summary>
    void Awake()
    {
        if (SCAdvertisement.Instance != null)
            SCAdvertisement.Instance.RequestInterstitial();
    }

    void Update()
    {
        if (useWait)
        {
            if (waitTime < 0)
            {
                // Clearing the flag first makes the countdown fire Trigger only once.
                useWait = false;
                Trigger();
            }
            else
            {
                waitTime -= Time.deltaTime;
            }
        }
    }

	public void Trigger()
	{
		// The counter rises on every call, even when ads are disabled or no ad instance exists.
		timesFinishedFirstInning++;
		if(SCAdvertisement.Instance != null && !PlayerData.hasDisabledAds)
        {
			int modValue = ServerSettings.GetIntOne(ServerSettings.ADMODULUS);
			if(modValue == 0)
				modValue = 2;

            // With a modulus of 2 and one inning required before the first ad, counter values 2, 4
            // and 6 show ads.
            if (timesFinishedFirstInning % modValue == 0 && timesFinishedFirstInning > ServerSettings.GetInt(ServerSettings.INNINGSBEFOREFIRSTAD))
            {
                GoogleAnalyticsV4.instance.LogEvent("Ads", "Interstitial", "BeforeMatch", 1);
                SCAdvertisement.Instance.ShowInterstitial();
                adsInSession++;
            }
        }
        // The scene change runs on every call, whether or not an ad was shown.
        GetComponent<OnClickGoScene>().Trigger();
    }
}
