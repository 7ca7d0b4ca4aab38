/*
 * Wraps one interstitial ad object and tracks its listener callbacks. ShouldRequest allows a load
 * only while this source's share of all shown ads stays at or below a fraction set on the server.
 * A successful load sets requestComplete, so CanShow turns true, and every other callback clears
 * it until the next load.
 */
using UnityEngine;

public class Flymobber : IFlyMobInterstitialListener
{
    private FlyMobInterstitial flyMobInterstitial;

    private bool isReady;
    private bool requestComplete;

    private int adsShown;

    public Flymobber(int zoneId)
    {
        flyMobInterstitial = new FlyMobInterstitial(zoneId);
        flyMobInterstitial.AddListener(this);
        isReady = true;
    }

    public bool ShouldRequest
    {
        get
        {
            return isReady && IsWithinRequestPercentage();
        }
    }

    public bool CanShow
    {
        get
        {
            return isReady && requestComplete;
        }
    }
    internal void Request()
    {
        flyMobInterstitial.Load();
    }

    internal void Show()
    {
        flyMobInterstitial.Show();
    }

    private bool IsWithinRequestPercentage()
    {
        // The 0.001 avoids dividing by zero, so with no ads shown at all the share is 0. Example:
        // 2 of 10 gives 0.2, which is allowed if the server value is 0.25.
        float percentageShown = adsShown / (0.001f + SCAdvertisement.adsShown);

        // Get the server percentage
        float reqPercentageShow = float.Parse(ServerSettings.Get(ServerSettings.FLYMOBREQUESTPERCENT));
        Debug.Log("Flymob shown " + percentageShown*100 + "% vs required : " + reqPercentageShow*100 + "%");
        return percentageShown <= reqPercentageShow;
    }

    public void FlyMobInterstitialLoaded()
    {
        Debug.Log("Loaded");

        isReady = true;
        requestComplete = true;
    }
    public void FlyMobInterstitialFailed() {
        Debug.Log("Failed");
        requestComplete = false;
    }
    public void FlyMobInterstitialShown()
    {
        Debug.Log("Shown");
        requestComplete = false;
    }
    public void FlyMobInterstitialClicked()
    {
        Debug.Log("Clicked");
        requestComplete = false;
    }
    public void FlyMobInterstitialClosed()
    {
        Debug.Log("Closed");
        requestComplete = false;
    }
    public void FlyMobInterstitialExpired() {
        Debug.Log("Expired");
        requestComplete = false;
    }
}
