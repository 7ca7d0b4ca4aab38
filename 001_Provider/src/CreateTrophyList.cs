/*
 * Rebuilds a trophy list on Awake. It clears earlier entries, then clones a template
 * UITrophyObject for each stored trophy and fills in the tournament name, team name and logo from
 * MasterList.
 */
using UnityEngine;

public class CreateTrophyList : MonoBehaviour 
{
	public UITrophyObject templateText;
	
	void Awake()
	{
		Populate();
	}
	
	void Populate()
	{
		foreach(Transform child in transform)
		{
			if(child.gameObject.activeSelf && child.GetComponent<UITrophyObject>() && child.GetComponent<UITrophyObject>() != templateText)
				Destroy(child.gameObject);
		}
		templateText.gameObject.SetActive(true);
		
		// Walks backwards, so the last trophy in PlayerData.trophies becomes the first appended
		// child.
		for(int i = PlayerData.trophies.Count - 1; i >= 0; i--)
		{
			Trophy trophy = PlayerData.trophies[i];
			UITrophyObject entry = Instantiate(templateText);
			entry.gameObject.name = "ACH_" + trophy.tournamentID;
			entry.transform.SetParent(transform);
			entry.transform.localPosition = new Vector3(entry.transform.localPosition.x, entry.transform.localPosition.y, 0);
			entry.transform.localScale = Vector3.one;
			
			Team team = MasterList.GetTeam(trophy.teamID);
			entry.tournamentName.text = MasterList.masterList.GetLeagueFromID(trophy.tournamentID).name + string.Empty;
			entry.teamName.text = team.info.name;
			entry.teamLogo.sprite = team.logoSprite;
		}
		// The template is enabled above only so its clones start active; it is hidden again here.
		templateText.gameObject.SetActive(false);
	}
}
