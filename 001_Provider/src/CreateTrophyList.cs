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
		
		for(int i = PlayerData.trophies.Count - 1; i >= 0; i--)
		{
			Trophy trophy = PlayerData.trophies[i];
			UITrophyObject t = Instantiate(templateText);
			t.gameObject.name = "ACH_" + trophy.tournamentID;
			t.transform.SetParent(transform);
			t.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 0);
			t.transform.localScale = Vector3.one;
			
			Team team = MasterList.GetTeam(trophy.teamID);
			t.tournamentName.text = MasterList.masterList.GetLeagueFromID(trophy.tournamentID).name + string.Empty;
			t.teamName.text = team.info.name;
			t.teamLogo.sprite = team.logoSprite;
		}
		templateText.gameObject.SetActive(false);
	}
}
