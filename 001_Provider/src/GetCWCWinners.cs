using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Waits for the team download because the names come from MasterList. Shows used or won teams out
/// of 14, then disables itself.
/// </summary>
public class GetCWCWinners : MonoBehaviour {

	public Text text;
	public bool getUsedTeamsInstead = false;

	void Update () 
	{
		if(DownloadTeamsData.hasDownloadedData)
		{
			string send = string.Empty;

			if(getUsedTeamsInstead)
			{
				send += "Teams used in CWC: " + PlayerData.ach.teamsUsedInCWC.Count + "/14";
				foreach(int t in PlayerData.ach.teamsUsedInCWC)
				{
					send += "\n" + MasterList.GetTeam(t).info.name;
				}
			}

			else
			{
				send += "Teams won CWC: " + PlayerData.ach.teamsWonCWCWith.Count + "/14";
				foreach(int t in PlayerData.ach.teamsWonCWCWith)
				{
					send += "\n" + MasterList.GetTeam(t).info.name;
				}
			}
			
			text.text = send;
			this.enabled = false;
		}
		
	}
}
