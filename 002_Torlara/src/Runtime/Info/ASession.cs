using System.Collections.Generic;
using Torlara.Runtime.Display;
using Torlara.Utils;

namespace Torlara.Runtime.Info
{
	/// <summary>
	/// Holds device details and per-level stats; the JSON snapshot is rebuilt only when a level's
	/// stats are closed.
	/// </summary>
	internal abstract class ASession
	{
		private string sessionAsJSON;
		
		protected string gameID;
		protected string deviceIdentifier;
		protected string googleAdID;
		protected string deviceLanguage;
		protected string deviceType;
		protected string deviceModel;
		protected string os;
		protected List<LevelStats> levelStats;
		private LevelStats currentLevelStats;
		private LevelStats loadedLevelStats;
		private float createTime;
		
		/// <summary>
		/// Subclass constructors set the device fields after this one has already subscribed to
		/// events.
		/// </summary>
		internal ASession ()
		{
			levelStats = new List<LevelStats> ();
			currentLevelStats = new LevelStats();
			createTime = UnityEngine.Time.time;
			SubscribeToEvents ();
		}
		
		private void SubscribeToEvents()
		{
			AdDisplay.Events.OnAdDisplayActivatedEvent += HandleOnAdDisplayActivatedEvent;
			AdDisplay.Events.OnAdDisplayDeactivatedEvent += HandleOnAdDisplayDeactivatedEvent;
			LifecycleHelper.Events.OnLifecycleLevelLoaded += HandleOnLifecycleLevelLoaded;
		}
		
		private void HandleOnAdDisplayActivatedEvent (AdDisplay display)
		{
			
		}
		
		/// <summary>
		/// Stats may have been closed by PullLevelStats or a level load, so the stats started with
		/// the loaded level (or fresh ones) are taken and no viewing data is dropped.
		/// </summary>
		private void HandleOnAdDisplayDeactivatedEvent (int id, Runtime.Display.Data.ViewableSet set)
		{
			if (currentLevelStats == null)
			{
				currentLevelStats = loadedLevelStats != null ? loadedLevelStats : new LevelStats ();
				loadedLevelStats = null;
			}
			currentLevelStats.AddViewershipSet(id, set);
		}
		
		internal void PullLevelStats()
		{
			if (currentLevelStats != null)
			{
				AddLevelStats (currentLevelStats);
				currentLevelStats = null;
			}
		}
		
		/// <summary>
		/// Null means nothing has been recorded since the last close; otherwise the level's stats
		/// are stored. The next deactivation takes the stats started here, at the level's start.
		/// </summary>
		private void HandleOnLifecycleLevelLoaded (int level)
		{
			loadedLevelStats = new LevelStats ();
			if (currentLevelStats == null)
			{
				return;
			}
			AddLevelStats (currentLevelStats);
			currentLevelStats = null;
		}
		
		private void AddLevelStats (LevelStats levelStat)
		{
			levelStats.Add (levelStat);
			Dictionary<string, object> sessionDict = ToDictionary ();
			
			if (sessionDict != null)
			{
				sessionAsJSON = MiniJSON.Serialize (sessionDict);
			}
		}
		
		/// <summary>
		/// Null until the first level stats have been closed.
		/// </summary>
		internal string GetAsJSON ()
		{
			return sessionAsJSON;
		}
		
		private Dictionary<string,object> ToDictionary ()
		{
			Dictionary<string, object> dict = new Dictionary<string, object> ();
			dict.Add ("IMEI", this.deviceIdentifier);
			dict.Add ("Game_ID", this.gameID);
			dict.Add ("googleId", this.googleAdID);
			dict.Add ("deviceLanguage", this.deviceLanguage);
			dict.Add ("Device_Type", this.deviceType);
			dict.Add ("Device_Model", this.deviceModel);
			dict.Add ("OS", this.os);
			
			dict.Add ("sessions", this.levelStats);
			dict.Add ("SDK_version", SDK.SDKVersion);
			
			return dict;
		}
		
		internal int GetLevelCount ()
		{
			return (levelStats != null) ? levelStats.Count : 0;
		}
		
		internal float GetSessionLength ()
		{
			return UnityEngine.Time.time - createTime;
		}
	}
}
