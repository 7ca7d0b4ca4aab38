/*
 * Declares the League type and the scene component that owns all leagues. While enabled, the
 * component listens for TeamsData.OnLoadedData; when that fires, it publishes itself and every
 * league's teams to MasterList. The lookup methods find a league by exact name or ID, and log an
 * error and return null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

[System.Serializable]
public class League
{
    public string name;
    public List<Team> teams;
    public int groupCount;
    public int ID;
}

[System.Serializable]
public class MasterTeamList : MonoBehaviour
{

    public List<League> leagues;

    void OnEnable()
    {
        // Subscribed only while enabled and removed on disable, so a disabled list is not
        // registered later.
        TeamsData.OnLoadedData += Register;
    }

    void OnDisable()
    {
        TeamsData.OnLoadedData -= Register;
    }

    // Registers this list and its leagues' teams, keyed by ID, once the squad data is loaded.
    void Register()
    {
        MasterList.masterList = this;
        // A new dictionary on each load drops earlier teams; when two teams share an info.ID, the
        // last one wins.
        MasterList.teamDatabase = new Dictionary<int, Team>();
        DownloadTeamsData.MakeAllCricketers();
        foreach (League l in leagues)
        {
            foreach (Team t in l.teams)
            {
                t.Load();
                MasterList.teamDatabase[t.info.ID] = t;
            }
        }
    }

    public League GetLeagueFromName(string name)
    {
        foreach (League l in leagues)
        {
            // string.Equals here is ordinal and case-sensitive, and the first league with the name
            // is returned.
            if (l.name.Equals(name))
            {
                Debug.LogWarning("Found league  " + name);
                return l;
            }
        }
        Debug.LogError("Couldn't find League called " + name);
        return null;
    }

    public League GetLeagueFromID(int id)
    {
        foreach (League l in leagues)
        {
            if (l.ID.Equals(id))
            {
                Debug.LogWarning("Found league  " + l.name);
                return l;
            }
        }
        Debug.LogError("Couldn't find League with ID " + id);
        return null;
    }
}
