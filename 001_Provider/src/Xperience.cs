/*
 * Holds a list of XP entries: GetXP sums their amounts, ToString shows that total as e.g. "150XP",
 * AddToXP appends entries unchanged, and ConsolidateXP returns merged copies, leaving xp and its
 * input untouched.
 */
using System.Collections.Generic;

[System.Serializable]
public class Xperience
{
	public List<XPAccumulate> xp = new List<XPAccumulate>();

	public int GetXP()
	{
		int total = 0;
		foreach (XPAccumulate x in xp)
			total += x.amount;
		return total;
	}

	// One entry per reason and match, in order of first appearance, with XP and CR summed.
	public List<XPAccumulate> ConsolidateXP(List<XPAccumulate> list)
	{
		List<XPAccumulate> merged = new List<XPAccumulate>();
		foreach (XPAccumulate x in list)
		{
			// A linear search per entry, so ("Six", 3, 10 XP) and ("Six", 3, 5 XP) merge into one
			// entry of 15 XP.
			XPAccumulate m = merged.Find(r => r.reason == x.reason && r.matchUnique == x.matchUnique);
			if (m == null)
				merged.Add(new XPAccumulate(x.amount, x.reason, x.matchUnique, x.crReward));
			else
			{
				m.amount += x.amount;
				m.crReward += x.crReward;
			}
		}
		return merged;
	}

	public void AddToXP(List<XPAccumulate> list)
	{
		xp.AddRange(list);
	}

	public override string ToString()
	{
		return GetXP() + "XP";
	}
}
