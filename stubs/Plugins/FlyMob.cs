// Stands in for the FlyMob interstitial ad SDK: Load reports Loaded; Show prints the ad and reports Shown, then Closed.
using System.Collections.Generic;
using UnityEngine;

public interface IFlyMobInterstitialListener
{
    void FlyMobInterstitialLoaded();
    void FlyMobInterstitialFailed();
    void FlyMobInterstitialShown();
    void FlyMobInterstitialClosed();
}

public class FlyMobInterstitial
{
    readonly int zoneId;
    readonly List<IFlyMobInterstitialListener> listeners = new List<IFlyMobInterstitialListener>();
    bool loaded;

    public FlyMobInterstitial(int zoneId) { this.zoneId = zoneId; }

    public void AddListener(IFlyMobInterstitialListener listener) { listeners.Add(listener); }

    public void Load()
    {
        loaded = true;
        listeners.ForEach(l => l.FlyMobInterstitialLoaded());
    }

    public void Show()
    {
        if (!loaded)
        {
            listeners.ForEach(l => l.FlyMobInterstitialFailed());
            return;
        }
        loaded = false;
        Debug.Log("FlyMob: an interstitial of zone " + zoneId + " would show");
        listeners.ForEach(l => l.FlyMobInterstitialShown());
        listeners.ForEach(l => l.FlyMobInterstitialClosed());
    }
}
