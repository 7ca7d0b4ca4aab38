/*
 * Creates a persistent hidden helper object and turns Unity's pause, resume and level-load
 * callbacks into static events. Pausing also tries to end the SDK session without quitting, and
 * resuming re-initializes the SDK.
 */
using UnityEngine;

namespace Torlara.Runtime
{
	internal class LifecycleHelper : MonoBehaviour
	{
		internal static LifecycleHelper Create ()
		{
			GameObject instantiator = new GameObject ("TORLARA_Lifecycle_helper");
			// DontDestroyOnLoad keeps the helper alive across scene loads, so OnLevelWasLoaded
			// keeps firing.
			DontDestroyOnLoad(instantiator);
			// The component is added while the object is inactive, so its Awake and OnEnable run
			// only once the object is set active again.
			instantiator.SetActive(false);
			LifecycleHelper lh = instantiator.AddComponent<LifecycleHelper>();
			instantiator.SetActive (true);
			return lh;
		}
		
		public LifecycleHelper ()
		{
		}
		
		private void OnApplicationPause (bool pause)
		{
			if (pause)
			{
				// The paused event fires before the session end is attempted; passing false ends
				// the session without quitting the application.
				Events.LifecyclePaused ();
				SDK.AttemptEndSession(false);
				return;
			}
			// ReInit runs before the resumed event, so listeners already see the Initializing
			// state unless the SDK is Terminated.
			SDK.ReInit ();
			Events.LifecycleResumed ();
		}
		
		internal void Quit()
		{
			// Only raises the quit event; it neither quits nor changes the SDK state.
			Events.LifecycleQuit ();
		}
		
		private void OnLevelWasLoaded (int level)
		{
			Events.LifecycleLevelLoaded (level);
		}
		
		internal class Events
		{
			internal static LifecyclePausedEventHandler OnLifecyclePaused;
			internal static LifecycleResumedEventHandler OnLifecycleResumed;
			internal static LifecycleQuitEventHandler OnLifecycleQuit;
			internal static LifecycleLevelLoadedEventHandler OnLifecycleLevelLoaded;
			internal delegate void LifecycleResumedEventHandler();
			internal delegate void LifecyclePausedEventHandler();
			internal delegate void LifecycleQuitEventHandler();
			internal delegate void LifecycleLevelLoadedEventHandler (int level);
						
			internal static void LifecyclePaused()
			{
				// A delegate with no subscribers is null, so every raise method checks for null
				// before invoking.
				if (OnLifecyclePaused != null)
				{
					OnLifecyclePaused();
				}
			}
			
			internal static void LifecycleResumed()
			{
				if (OnLifecycleResumed != null)
				{
					OnLifecycleResumed();
				}
			}
			
			internal static void LifecycleQuit ()
			{
				if (OnLifecycleQuit != null)
				{
					OnLifecycleQuit();
				}
			}
			
			internal static void LifecycleLevelLoaded (int level)
			{
				if (OnLifecycleLevelLoaded != null)
				{
					OnLifecycleLevelLoaded (level);
				}
			}
		}
	}
}
