/*
 * Loads a team from a comma-separated text asset: BattingOrder lines list cricketer IDs, and a
 * Name line gives the name, ID, keeper ID and cost. Load must run before GetPlayer or
 * GetPlayerFromID. It creates info, fills info.cricketers in batting order through
 * DownloadTeamsData.MakeCricketer, then calculates both skill ratings.
 */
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
		// Find returns null when no cricketer has that ID.
		return info.cricketers.Find (r=>r.id == playerID);
	}

	void LoadTeamDataFromFile ()
	{
		cricketersID = new List<int> ();
		
		if (teamDataFile)
		{
			// Each BattingOrder line appends to the ID list. On the Name line only fields 1, 3, 5
			// and 7 are read, and the fields in between are skipped.
			string[] lines = teamDataFile.text.Split ('\n');
			for (int i=0; i<lines.Length; i++)
			{
				 
				string[] fields = lines [i].Split (',');
				//Set where players are or are not
				if (fields [0] == "BattingOrder")
				{
					for (int j=1; j<fields.Length; j++)
					cricketersID.Add (System.Convert.ToInt32(fields [j].Trim ()));
				}
				//Set team name, primary key and keeper key
				else if (fields [0] == "Name")
				{
					info.name = fields [1].Trim ();
					info.ID = System.Convert.ToInt32(fields [3].Trim ());
					info.keeperID = System.Convert.ToInt32(fields [5].Trim ());
					info.cost = System.Convert.ToInt32(fields [7].Trim ());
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
