using UnityEngine;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsIntegration : MonoBehaviour {

	/// <summary>
	/// Runs once on scene load, starting Unity Analytics before Google's session.
	/// </summary>
	void Start () {
		UnityAnalytics.StartSDK("YOUR_UNITY_ANALYTICS_APP_ID");
	
        //Tracking a Session for Google Analytics	    
        if (GoogleAnalyticsV4.instance) GoogleAnalyticsV4.instance.StartSession();
	}
}
