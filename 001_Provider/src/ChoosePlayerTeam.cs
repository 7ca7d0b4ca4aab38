/*
 * Drives the team-selection screen for one tournament. Start reloads the save. It resumes a saved
 * run of the same tournament by name, or it builds a pool of that tournament's teams, preselects
 * the first one the player owns, and starts a fresh TournamentSaveData. The index methods move
 * around the pool with wrap-around and refresh the character preview. Trigger commits the choice,
 * regenerates the matches, and saves the tournament.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class ChoosePlayerTeam : MonoBehaviour
{


    public TournamentStub stub;

    public MasterTeamList masterTeamList;

    private TournamentPool tournament;

    private List<Team> pool;

    /// <summary>
    /// Team IDs in the same order as pool; SetIndex uses them to turn an ID into a pool index.
    /// </summary>
    private int[] poolIDs;

    public bool hasLoaded = false;

    public List<Team> loadedTeams;

    public GoToTournamentOverview goTo;

    public GameObject continueButton;

    public UI_CharacterDesign characterDesign;

    /// <summary>
    /// Stays -1 until Start picks a team; GetChosenTeam clamps it to 0 before that.
    /// </summary>
    public int teamIndex = -1;

	// Use this for initialization
	public void Start ()
    {

        SaveLoad.Load();

        PlayerData.currentTournamentType = PlayerData.TournamentType.Tournament;

        TournamentSaveData data = null;

        if (PlayerData.currentTournaments != null)
        {
            // A saved run is matched by tournament name only, so one saved run per tournament name
            // is picked up.
            data = PlayerData.currentTournaments.Find(r => r.tournament.name == stub.pool.name);
        }

        if (data != null)
        {
            Debug.LogWarning("Found saved Tournament played with team: " + data.tournament.myTeam + " ID#" + data.tournament.myTeam.ID);
            TournamentData.saveData = data;

            // The saved run skips selection entirely; the return leaves hasLoaded false.
            goTo.Trigger();
            return;
        }

        if (stub != null)
        {
            Debug.LogWarning("Load Tournament");

            tournament = stub.pool;

            Debug.LogWarning("Create Pool");
            pool = new List<Team>();

            tournament.Load();

            var teamInfos = new List<TeamInfo>();

            teamInfos.AddRange(tournament.GetAllTeams());

            // The first unlocked or purchased team is shown; firstOwnedIndex keeps its pool index
            // (-1 until one is found).
            int firstOwnedIndex = -1;

            foreach (var info in teamInfos)
            {
                Team team = MasterList.GetTeam(info.ID);

                team.Load();

                loadedTeams.Add(team);

                pool.Add(team);

                // Only the first owned team sets the index. Unlocked and purchased teams both set
                // the same value, so later owned teams don't move the selection.
                if (firstOwnedIndex < 0)
                {
                    if (PlayerData.unlockedTeams.Contains(info.ID))
                    {
                        teamIndex = firstOwnedIndex = pool.Count - 1;
                    }
                    if (PlayerData.purchasedTeams.Contains(info.ID))
                    {
                        teamIndex = firstOwnedIndex = pool.Count - 1;
                    }
                }
            }

            // No owned team: the first team is shown, and continue is hidden so it can't be
            // chosen.
            if (teamIndex < 0)
            {
                teamIndex = 0;
                if (continueButton)
                    continueButton.SetActive(false);
            }

            TournamentData.saveData = new TournamentSaveData();
            TournamentData.saveData.hasSetData = false;
            // The save data gets a team at once, before the player confirms; Trigger sets it again
            // with the final choice.
            TournamentData.saveData.SetMyTeam(pool[teamIndex].info);

            teamIndex = LoadTeam(teamIndex);

            Debug.LogWarning("Set Player Team to " + pool[teamIndex].ToString());

            poolIDs = new int[pool.Count];
            for (int i = 0; i < pool.Count; i++)
            {
                poolIDs[i] = pool[i].info.ID;
            }
        }
        else
        {
            Debug.LogWarning("Warning!: This shouldn't happen!~ No Tournament pool data, no preset debug data!");
        }

        hasLoaded = true;

    }

    int LoadTeam(int index)
    {        
        // Wraps the index into range, so a count of 5 turns index 7 into 2. The shared loaded
        // instance replaces the pool entry, which avoids loading a team twice.
        index = index % pool.Count;

        Team loadedTeam = loadedTeams.Find(r => r.info.ID == pool[index].info.ID);

        if (loadedTeam != null)
        {
            pool[index] = loadedTeam;
        }
        else
        {
            pool[index].Load();
            loadedTeams.Add(pool[index]);
        }

        return index;
    }

    public void IncreaseIndex(int amount)
    {
        Debug.Log(pool.Count + " teams available");

        teamIndex += amount;
        

        // C# % keeps the sign, so with 8 teams, index 0 plus -1 gives -1, which is then shifted to
        // 7.
        teamIndex %= pool.Count;

        if (teamIndex < 0)
            teamIndex += pool.Count;

        SetTeam(teamIndex);
    }

    public void SetIndex(int teamID)
    {
        if (continueButton)
        {
            // Continue is enabled for unlocked or purchased teams only.
            if (PlayerData.unlockedTeams.Contains(teamID))
            {
                continueButton.SetActive(true);
            }
            else if (PlayerData.purchasedTeams.Contains(teamID))
            {
                continueButton.SetActive(true);
            }
            else
            {
                continueButton.SetActive(false);
            }
        }
        
        // If the ID is not in the pool, teamIndex keeps its previous value.
        for (int i = 0; i < poolIDs.Length; i++)
        {
            if (poolIDs[i] == teamID)
            {
                teamIndex = i;
                break;
            }
        }
        SetTeam(teamIndex);
    }

    public void SetTeam(int index)
    {
        
        teamIndex = LoadTeam(index);
        
        if (characterDesign)
        {
            Team chosen = GetChosenTeam();

            // Fixed palettes; Random.Range with ints excludes the upper bound, so every entry can
            // be picked for the preview.
            Color[] skin =
            {
                new Color(244f / 255f, 145f / 255f, 134f / 255f),new Color(150f / 255f, 90f / 255f, 10f / 255f),new Color(255f / 255f, 200f / 255f, 125f / 255f),new Color(227f / 255f, 145f / 255f, 125f / 255f),new Color(204f / 255f, 145f / 255f, 65f / 255f)
            };


            Color[] hair =
            {
                new Color(244f / 255f, 200f / 255f, 15f / 255f), new Color(15f / 255f, 12f / 255f, 0f), new Color(75f / 255f, 55f / 255f, 33f / 255f), new Color(150f / 255f, 65f / 255f, 13f / 255f)
           
            };

            characterDesign.Set(chosen.kitPrimaryColor,
            chosen.kitSecondaryColor,
            skin[Random.Range(0,skin.Length)],
            hair[Random.Range(0,hair.Length)] );

        }


    }

    public Team GetChosenTeam()
    {
        return pool[Mathf.Max(0,teamIndex )];
    }

    public void Trigger()
    {
        
        UnityAnalytics.CustomEvent("chooseTeam", new Dictionary<string, object>
            {
                { "chosenTeamID", pool[teamIndex].info.ID},
            });


        //Load the team
        pool[teamIndex].Load();

        // The team must be set on the tournament before PopulateMatches, so the regenerated
        // fixtures include the chosen side.
        tournament.SetMyTeam(pool[teamIndex].info);

        //Populate the matches again with the setted team
        tournament.PopulateMatches();

        //Set the started state of the tournament
        tournament.tournamentStarted = true;
 
        //Set the save data
        TournamentData.saveData.SetMyTeam(pool[teamIndex].info);
        // The tournament is copied into save data after it has been started and populated, and
        // stub.pool then points at the saved version.
        TournamentData.saveData.SetData(tournament);

        //Set all the tournament info
        stub.pool = TournamentData.saveData.tournament;

        Debug.Log("Set Tournament player team: " + TournamentData.saveData.GetMyTeam());

		if(GoogleAnalyticsV4.instance)
		{
			GoogleAnalyticsV4.instance.LogEvent("TeamChoose_" + TournamentData.saveData.tournament.name, TournamentData.saveData.GetMyTeam().ToString(), MatchData.match.chasing.team.ID.ToString(), 1); 

		}

        // The run is added to the player's tournament list before saving, which lets Start resume
        // it next time.
        PlayerData.AddTournamentToSave(TournamentData.saveData);
        SaveLoad.Save();

    }

}
