/*
 * Acts as the static entry point of the SDK. Init creates a RuntimeClient for the runtime
 * environment, and a single SDKState field governs what later calls do. ReInit, Refresh and
 * session ending go through the client and change the state first. QuitGame picks a quit path
 * according to the current state, and every state change is logged and raised as an event.
 */
using System;
using Torlara.Domain.Environment;
using Torlara.Runtime;
using Torlara.Runtime.Caching;
using UnityEngine;

namespace Torlara
{
	public class SDK
	{
		public enum RuntimeEnvironment
		{
			Undetermined = 0,
			Android = 1,
			IOS = 2,
			WinEditor = 3,
			OSXEditor = 4
		}
		
		internal enum SDKState
		{
			Uninitialized,
			Initializing,
			Initialized,
			Closing,
			Standby,
			Terminated
		}
		
		private static RuntimeClient runtimeClient;
		private static string gameID;
		private static string sdkVersion = "4.5";
		private static string contactEmail = "info@studio.example";
		private static string githubURL = "http://code.example/sdk";
		private static SDKState sdkState = SDKState.Uninitialized;
		
		#region Initialization
		public static void InitForAndroid (string gameID)
		{
			Init(gameID, RuntimeEnvironment.Android);
		}
		
		/// <summary>
		/// Runs only from Uninitialized; a repeated call logs a message and returns, so the client
		/// is created once.
		/// </summary>
		private static void Init(string gameID, RuntimeEnvironment runtimeEnvironment)
		{
			if (!IsSDKState(SDKState.Uninitialized))
			{
				Console.Log("Torlara already initialized");
				return;
			}
			Console.Log ("Torlara Inititializing with ID " + gameID + ". The SDK version is " + sdkVersion + ". The runtime environment is " + runtimeEnvironment.ToString ());
			SetSDKState (SDKState.Initializing);
			SDK.gameID = gameID;
			
			runtimeClient = RuntimeClientFactory.Create(runtimeEnvironment);
			runtimeClient.Init(gameID);
		}
		
		/// <summary>
		/// Called on resume; it skips a Terminated SDK, so nothing restarts after DirectQuit.
		/// </summary>
		internal static void ReInit ()
		{
			if (!IsSDKState(SDKState.Terminated))
			{
				 SetSDKState (SDKState.Initializing);
				 runtimeClient.ReInit (gameID);
			}
		}
		#endregion
		
		#region Refresh
		/// <summary>
		/// Puts the SDK back into Initializing while the client refreshes.
		/// </summary>
		private static void Refresh ()
		{
			SetSDKState(SDKState.Initializing);
			runtimeClient.Refresh ();
		}
		
		internal static void OnCampaignFullyConsumed ()
		{
			if (!IsSDKState(SDKState.Terminated))
			{
				Refresh ();
			}
		}
		#endregion
		
		#region Quit
		/// <summary>
		/// Uninitialized and Standby quit Unity at once, Initializing forces the client to quit,
		/// and Initialized ends the session and then quits. Closing and Terminated do nothing, so
		/// repeated calls do not start a second shutdown.
		/// </summary>
		public static void QuitGame()
		{
			switch (GetSDKState())
			{
				case SDKState.Uninitialized:
					DirectQuit ();
					break;
				case SDKState.Initializing:
					ForceQuit ();
					break;
				case SDKState.Initialized:
					AttemptEndSession (true);
					break;
				case SDKState.Closing:
					// Do nothing, we are already attempting closing 
					break;
				case SDKState.Standby:
					DirectQuit ();
					break;
				default:
					break;
			}
		}
		
		internal static void AttemptEndSession (bool doQuit)
		{
			if (!IsSDKState(SDKState.Initialized))
			{
				return;
			}
			// Closing is set before the client ends the session, so a QuitGame that arrives
			// meanwhile falls into the Closing case.
			SetSDKState (SDKState.Closing);
			runtimeClient.EndSession (doQuit);
		}
		
		internal static void ForceQuit ()
		{
			runtimeClient.ForceQuit ();
		}
		
		internal static void DirectQuit ()
		{
			// Terminated is set before quitting, which makes ReInit and OnCampaignFullyConsumed
			// no-ops from then on.
			SetSDKState (SDKState.Terminated);
			Console.Log ("DIRECT UNITY QUIT");
			Application.Quit ();
		}
		#endregion
		
		public static string SDKVersion
		{
			get
			{
				return sdkVersion;
			}
		}
		
		#region Getters and Setters
		internal static string GetGameID()
		{
			return gameID;
		}
		
		internal static SDKState GetSDKState()
		{
			return sdkState;
		}
		
		internal static bool IsSDKState(SDKState compareState)
		{
			return sdkState == compareState;
		}
		
		internal static void SetSDKState(SDKState nextState)
		{
			sdkState = nextState;
			Console.Log("SDK state changed to " + sdkState);
			// Every state change, including one to the same state, is logged and raised.
			Events.SDKStateChanged (sdkState);
		}
		#endregion
		
		internal static Cachable GetCachableForID(int id)
		{
			// Returns null until Init has created the client.
			if (runtimeClient == null)
			{
				return null;
			}
			return runtimeClient.GetCachedAdForID (id);
		}
		
		internal static void RequestCachingForID(int id)
		{
			if (runtimeClient != null)
			{
				runtimeClient.RequestCachingForID(id);
			}
		}
		
		internal static void ConsumeCampaign(float viewDuration)
		{
			// Uses the client without a null check, so Init must run first; the same holds for
			// GetSessionLength.
			runtimeClient.ConsumeCampaign(viewDuration);
		}
		
		internal static float GetSessionLength()
		{
			return runtimeClient.GetSessionLength ();
		}
		
		#region Events
		internal class Events
		{
			private static SDKStateChangedHandler OnSDKStateChanged;
			internal delegate void SDKStateChangedHandler(SDKState newState);
			private static QuitGameHandler OnTerminate;
			internal delegate void QuitGameHandler();
			
			internal static void SDKStateChanged(SDKState newState)
			{
				if (OnSDKStateChanged != null)
				{
					OnSDKStateChanged(newState);
				}
			}
		}
		#endregion
		internal enum NetworkState
		{
			Undetermined = 0,
			Offline = 1,
			LowBandwidth = 2,
			HighBandwidth = 3
		}
	}
}
