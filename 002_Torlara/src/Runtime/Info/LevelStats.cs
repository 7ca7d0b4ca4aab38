/*
 * Records statistics for one level: its start timestamps, the loaded level index, and seven
 * display slots. Each slot holds a ViewableSet that is merged with every incoming set, along with
 * a summary string of that set. ToDictionary adds the elapsed play time and the session length at
 * the moment it is serialized.
 */
using System;
using System.Collections.Generic;
using Torlara.Runtime.Display.Data;
using Torlara.Runtime.Info;
using Torlara.Utils;
using UnityEngine;

namespace Torlara.Runtime.Info
{
	internal class LevelStats 
	{
		private string timeStartStamp;
		private int levelID;
		private float levelPlayDuration;
		private DateTime levelStartTime;
		private int receivedSetCount;
		/// <summary>
		/// Holds one summary per slot; until a set arrives for a slot, that slot keeps the
		/// placeholder "devAssignedTexture&gt;0".
		/// </summary>
		public string[] displaySummaryPerIndex;
		
		private const int DISPLAY_INDEX_COUNT = 7;
		
		private ViewableSet[] viewershipSetsByIndex;
		
		internal LevelStats ()
		{
			this.timeStartStamp = BerkleyTime.GetUTCNowInMilliseconds ().ToString ();
			this.levelID = Application.loadedLevel;
			this.levelStartTime = BerkleyTime.GetUTCNow();
			receivedSetCount = 0;
			
			displaySummaryPerIndex = new string[DISPLAY_INDEX_COUNT];
			for (int i = 0; i < DISPLAY_INDEX_COUNT; i++)
			{
				displaySummaryPerIndex[i] = "devAssignedTexture>0";
			}
			viewershipSetsByIndex = new ViewableSet[DISPLAY_INDEX_COUNT];
			for (int i = 0; i < DISPLAY_INDEX_COUNT; i++)
			{
				viewershipSetsByIndex[i] = new ViewableSet();
			}
		}
		
		/// <summary>
		/// The id is 1-based: ids 1 to 7 map to slots 0 to 6, and any other id throws an
		/// index-out-of-range exception. The merged set replaces the stored one, and the summary is
		/// rebuilt from it.
		/// </summary>
		internal void AddViewershipSet (int id, ViewableSet set)
		{
			receivedSetCount++;
			viewershipSetsByIndex[id - 1] = viewershipSetsByIndex[id - 1].Add(set);
			displaySummaryPerIndex[id - 1] = viewershipSetsByIndex[id - 1].ToString();
		}
		
		override public string ToString ()
		{
			return ToJSON ();
		}
		
		internal string ToJSON ()
		{
			return MiniJSON.Serialize (ToDictionary());
		}
		
		private Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			
			dict.Add("DT_Stamp", timeStartStamp);
			// Elapsed seconds since the level started, measured when the stats are serialized;
			// 1500 ms gives 1.5.
			dict.Add("GPT", (BerkleyTime.GetUTCNow() - this.levelStartTime).TotalMilliseconds / 1000.0);
			dict.Add("LevelNumber", levelID.ToString());
			dict.Add("SDK_version", SDK.SDKVersion);
			
			for (int i = 0; i < DISPLAY_INDEX_COUNT; i++)
			{
				// Produces the keys t_PO_1 to t_PO_7, matching the 1-based ids.
				dict.Add("t_PO_" + (i + 1).ToString(), displaySummaryPerIndex[i]);
			}
			dict.Add ("sessionDuration", SDK.GetSessionLength ());
			
			return dict;
		}
	}
}
