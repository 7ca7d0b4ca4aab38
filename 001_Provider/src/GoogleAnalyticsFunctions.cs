/*
 * On start, logs the loaded scene's name as a screen view through GoogleAnalyticsV4 and sends
 * pending hits at once.
 */
using UnityEngine;

public class GoogleAnalyticsFunctions : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
        GoogleAnalyticsV4.instance.LogScreen(Application.loadedLevelName);
        GoogleAnalyticsV4.instance.DispatchHits();
	}

}
