/*
 * Waits for DownloadTeamsData.hasDownloadedData, then lists the CWC teams that were used or won
 * with (set by getUsedTeamsInstead), resolving each ID through MasterList against a fixed total of
 * 14, and disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetCWCWinners : MonoBehaviour {

	public Text text;
	public bool getUsedTeamsInstead = false;

	void Update () 
	{
		if(DownloadTeamsData.hasDownloadedData)
		{
			string listText = string.Empty;

			if(getUsedTeamsInstead)
			{
				listText += "Teams used in CWC: " + PlayerData.ach.teamsUsedInCWC.Count + "/14";
				foreach(int t in PlayerData.ach.teamsUsedInCWC)
				{
					listText += "\n" + MasterList.GetTeam(t).info.name;
				}
			}

			else
			{
				listText += "Teams won CWC: " + PlayerData.ach.teamsWonCWCWith.Count + "/14";
				foreach(int t in PlayerData.ach.teamsWonCWCWith)
				{
					listText += "\n" + MasterList.GetTeam(t).info.name;
				}
			}
			
			text.text = listText;
			this.enabled = false;
		}
		
	}
}
