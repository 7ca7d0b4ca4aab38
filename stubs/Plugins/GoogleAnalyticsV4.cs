// Stands in for the Google Analytics v4 plugin: prints each hit and how many a dispatch would send.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public static GoogleAnalyticsV4 instance;
    int pending;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Hit(string text)
    {
        pending++;
        Debug.Log("Analytics: " + text);
    }

    public void StartSession() { Hit("session start"); }

    public void LogScreen(string title) { Hit("screen " + title); }

    public void LogEvent(string category, string action, string label, long value) { Hit("event " + category + " / " + action + " / " + label + " = " + value); }

    public void DispatchHits()
    {
        Debug.Log("Analytics: dispatch " + pending + " hits");
        pending = 0;
    }
}
