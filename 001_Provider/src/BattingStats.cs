using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BattingStats {

	public Batter[] batters;
	public int[] notOut;
	public int wicketsFallen;
	public int ballsBowled;
	public int extras;
	public int lastFacingBatter;
	//Something that determines whether a batter is coming out of an over.
	public bool isEndOfOver;

	/// <summary>
	/// Turns a ball count into overs, e.g. 27 balls gives "4.3".
	/// </summary>
	public string ConvertOvers (int balls)
	{
		return Mathf.FloorToInt (balls / 6) + "." + Mathf.Max (balls % 6, 0);
	}
	
	public int CalculateTotalScore () {
		int total = 0;

		foreach (Batter b in batters) {
			total += b.GetScore ();
		}

		return total + extras;
	}

	public Batter GetBatterFromID (int ID)
	{
		for (int i=0; i<batters.Length; i++)
		{
			if (batters[i].GetCricketer().id == ID)
				return batters[i];
		}

		return null;
	}
	
	/// <summary>
	/// Each batterData row is id, runs, balls, fours, sixes, then optional wicket taker id,
	/// secondary taker id and dismissal code.
	/// </summary>
	public void PresetData (int wicketsFallen, int extras, int[] notOuts, int[][] batterData, List<Bowler> bowlerTeam) {
		this.wicketsFallen = wicketsFallen;
		this.notOut = notOuts;
		this.extras = extras;
		
		for (int i=0; i<batterData.Length; i++) {
			int[] row = batterData [i];
			batters [i] = new Batter (batters [i].myTeam, DownloadTeamsData.MakeCricketer (row [0]));
			batters [i].SetScore (row [1]);
			batters [i].ballsFaced = row [2];
			batters [i].fours = row [3];
			batters [i].sixes = row [4];
			//This links to the how out the score is
			//If  number for the how out is 0, it is bowled.
			//If the number is 1, then it is caught. 
			//However if the number is not given,
			//then the below will set to bowled or caught by random
			batters [i].howOut = UnityEngine.Random.value > 0.5f ? WicketType.Bowled : WicketType.Caught;
			if (row.Length > 7) {
				switch (row [7]) {
				case 0 :
					batters [i].howOut = WicketType.Bowled;
					break;
				case 1 :
					batters [i].howOut = WicketType.Caught;
					break;
				case 2 :
					batters [i].howOut = WicketType.LBW;
					break;
				case 3 :
					batters [i].howOut = WicketType.RunOut;
					break;
				case 4 :
					batters [i].howOut = WicketType.Stumped;
					break;
				}
			}
			// Uses the first five bowlers only; bowlerTeam needs at least five.
			batters [i].wicketTaker = bowlerTeam [(int)(UnityEngine.Random.value * 5)].GetCricketer ();
			if (row.Length > 5 && row [5] != 0) {
				batters [i].wicketTaker = DownloadTeamsData.MakeCricketer (row [5]);
			}
			batters [i].secondaryWicketTaker = bowlerTeam [(int)(UnityEngine.Random.value * bowlerTeam.Count)].GetCricketer ();
			if (row.Length > 6 && row [6] != 0) {
				batters [i].secondaryWicketTaker = DownloadTeamsData.MakeCricketer (row [6]);
			}
		}
		
	}

	public string ToString () {
		string s = "BATTING Stats: " + CalculateTotalScore () + "/" + wicketsFallen + ", (" + extras + " extras) \n\n";
		foreach (Batter b in batters) {
			s += "\n" + b.ToString ();
		}

		return s + "\n";
	}

	/// <summary>
	/// Returns the first top scorer; if nobody scored, the first batter.
	/// </summary>
	public Batter GetBestBatter ()
	{
		int runs = 0;
		int bestIndex = 0;
		if (batters != null)
		{
			for (int i=0; i<batters.Length; i++)
			{
				if (batters [i].GetScore () > runs)
				{
					runs = batters [i].GetScore ();
					bestIndex = i;
				}
			}
		}
		else
			return new Batter ();

		return batters [bestIndex];
	}
}
