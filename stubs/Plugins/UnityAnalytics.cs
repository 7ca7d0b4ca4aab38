// Stands in for the engine's cloud analytics plugin: prints the SDK start and each custom event.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Cloud.Analytics
{
    public static class UnityAnalytics
    {
        public static void StartSDK(string appId) { Debug.Log("UnityAnalytics: start " + appId); }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("UnityAnalytics: " + customEventName + " {" + string.Join(", ", eventData.Select(e => e.Key + ": " + e.Value)) + "}");
        }
    }
}
