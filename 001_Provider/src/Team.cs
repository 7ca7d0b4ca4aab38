using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Team : MonoBehaviour {

	public TeamInfo info;
	List<int> cricketersID;
	public TextAsset teamDataFile;
	public Material logo;
	public Sprite logoSprite;
	public Material kit;
	public Color kitNameColour;
	public Color kitPrimaryColor;
	public Color kitSecondaryColor;

	bool hasLoaded;

	/// <summary>
	/// The order matters: IDs from the file, then cricketers, then ratings from them.
	/// </summary>
	public void Load ()
	{
		info = new TeamInfo ();
		LoadTeamDataFromFile ();
		LoadCricketers ();
		info.CalculateBattingSkill ();
		info.CalculateBowlingSkill ();
	}
	
	public Cricketer GetPlayer (int indexInTeam)
	{
		return info.cricketers [indexInTeam];
	}

	public Cricketer GetPlayerFromID (int playerID)
	{
		return info.cricketers.Find (r=>r.id == playerID);
	}

	void LoadTeamDataFromFile ()
	{
		cricketersID = new List<int> ();
		
		if (teamDataFile)
		{
			// Each line is "Key,value,..."; BattingOrder lists cricketer IDs in order.
			string[] result = teamDataFile.text.Split ("\n"[0]);
			for (int i=0; i<result.Length; i++)
			{
				 
				string[] split = result [i].Split (","[0]);
				//Set where players are or are not
				if (split [0] == "BattingOrder")
				{
					for (int j=1; j<split.Length; j++)
					cricketersID.Add (System.Convert.ToInt32(split [j].Trim ()));
				}
				//Set team name, primary key and keeper key
				else if (split [0] == "Name")
				{
					// The Name line holds values at odd indices: name 1, ID 3, keeper 5, cost 7.
					info.name = split [1].Trim ();
					info.ID = System.Convert.ToInt32(split [3].Trim ());
					info.keeperID = System.Convert.ToInt32(split [5].Trim ());
					info.cost = System.Convert.ToInt32(split [7].Trim ());
				}
			}
		}
	}

	void LoadCricketers ()
	{
		info.cricketers = new List<Cricketer> ();
		//Must load from file
		for (int i=0; i<cricketersID.Count; i++)
		{
			info.cricketers.Add (DownloadTeamsData.MakeCricketer (cricketersID[i]));
		}
	}

	public override string ToString ()
	{
		return info.name;
	}
}
