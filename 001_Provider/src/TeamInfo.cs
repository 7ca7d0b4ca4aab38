/*
 * Holds a team's cricketers and rates the team. Batting skill is the average of the seven best
 * batting overalls in the first eleven, and bowling skill the average of the six best bowling
 * overalls.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TeamInfo {

	public int ID;
	public string name;
	public List <Cricketer> cricketers;
	public int keeperID;
	public int cost = 300;

	public float battingSkill = 100;
	public float bowlingSkill = 100;
	
	/// <summary>
	/// Needs at least eleven cricketers. The sort works on a separate list, so the batting order in
	/// cricketers is untouched. For example, a top seven summing to 560 gives 80.
	/// </summary>
	public float CalculateBattingSkill () {
		float total = 0;

		List<Cricketer> firstEleven = new List<Cricketer> ();
		for (int i = 0; i < 11; i++) {
			firstEleven.Add(cricketers [i]);
		}
		
		List<Cricketer> sorted = ObjectCopier.Clone(firstEleven);
		
		sorted.Sort ((x, y) => y.GetBattingOvr ().CompareTo (x.GetBattingOvr ()));

		for (int i = 0; i < 7; i++) {
			total += sorted [i].GetBattingOvr ();
		}

		total /= 7;

		battingSkill = total;
		return battingSkill;
	}
	
	public float CalculateBowlingSkill ()
	{
		float total = 0;
		List<Cricketer> firstEleven = new List<Cricketer> ();
		for (int i = 0; i < 11; i++) {
			firstEleven.Add(cricketers [i]);
		}
		// Uses the same sort as batting, descending, but by bowling overall, so six ratings
		// summing to 420 give 70.
		List<Cricketer> sorted = ObjectCopier.Clone(firstEleven);
		sorted.Sort ((x, y) => y.GetBowlingOvr ().CompareTo (x.GetBowlingOvr ()));
		
		for (int i = 0; i < 6; i++)
			total += sorted [i].GetBowlingOvr ();
		
		total /= 6;
		
		bowlingSkill = total;
		
		return bowlingSkill;
	}

	public override string ToString () {
		return name;
	}
}
