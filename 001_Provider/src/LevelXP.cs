using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelXP
{
    public int xp;
    public int level;
    List<int> goals;
    public bool loaded;

    int progressionRate = 100;

    public LevelXP(int _xp = 0, int _level = 0)
    {
        xp = _xp;
        level = _level;
        goals = new List<int>();
        loaded = false;
    }

    /// <summary>
    /// The first row is skipped as a header, and each later row's second comma field becomes a
    /// goal. A missing or non-numeric field throws.
    /// </summary>
    public void DownloadFromFile(string[] dataStringList)
    {
        Debug.Log("Levels possible: " + (dataStringList.Length - 1));
        goals = new List<int>();
        for (int x = 1; x < dataStringList.Length; x++)
        {
            int goal = int.Parse(dataStringList[x].Split(',')[1].Trim());
            goals.Add(goal);
        }
        Debug.Log("Completed downloading level data");
        loaded = true;
    }

    public int GetXPToNextLevel(int _xp)
    {
        // With goals 0, 100, 250, a total of 150 XP needs 250 - 150 = 100 more; at the top level none.
        return Mathf.Max(0, GetLevelXPReqd(GetLevelForXP(_xp) + 1) - _xp);
    }

    /// <summary>
    /// A level past the top gives the top level's goal.
    /// </summary>
    public int GetLevelXPReqd(int _level)
    {
        return goals[Mathf.Min(_level, goals.Count - 1)];
    }

    /// <summary>
    /// Returns the last level whose goal is at most _xp. With goals 0, 100, 250, 150 XP gives 1 and
    /// 300 XP gives 2, the top level.
    /// </summary>
    public int GetLevelForXP(int _xp = -1)
    {
        int level = 1;
        for (; level < goals.Count; level++)
        {
            if (goals[level] > _xp)
            {
                return level - 1;
            }
        }
        return (level - 1);
    }
}
