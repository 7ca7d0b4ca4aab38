/*
 * Writes team, tournament or match data into the Text or TextMesh on its object, or swaps in a
 * logo sprite, kit material or kit colour. Print picks its source from the first assigned
 * reference field in a fixed order, then reads objectName as a command. Prefixes such as chasing_,
 * grouplist_ or myteam_ route to PrintTournamentPoolData, PrintChosenTeamData or PrintMatchData,
 * which strip the prefix and match the rest. Output runs on enable, or from Update after a short
 * delay, and hasDisplayed records whether anything was actually shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.SceneManagement;

public class DisplayTextData : MonoBehaviour 
{
	// TEAM : display a certain deta
	public Team team;
	public string objectName; // TeamName  for a list box | stadium name| etc
	
	// DOMATCH : display text data on chasing or defending team
	public SetTeamsForMatch setTeamsForMatch;
	
	// TOURNAMENT : display text data on certain tournament
	public TournamentStub tournamentStub;
	public string tournamentSaveDataName = string.Empty; // find Match in saveData list
	
	
	// CURRENT TEAM : display data on current player team
	public ChoosePlayerTeam choosePlayerTeam;
	
	// FINISHED MATCH : display data from finished match
	public SaveMatchDataToTournament postMatchStats;
	
	// TEAM CHOOSE DISPLAY : display task
	public TeamChooseDisplay teamChooseDisplay;
	
	// MATCH REFEREE : display data on inning order
	public MatchReferee matchReferee;
	
	/// <summary>
	/// Set only when output lands on a component; Update uses it to decide when to switch itself
	/// off.
	/// </summary>
	bool hasDisplayed = false;
	
	public bool disableAfterLoadOnce = true;
	
	public bool onEnableInstead = false;
	/// <summary>
	/// Frames 1 to 4 count this from 3 down to -1, so the fifth Update prints.
	/// </summary>
	int waitTime = 3;
	
	void OnEnable()
	{
		if(onEnableInstead)
			Print();
	}
	
	void Update()
	{
		// With onEnableInstead set, this branch never prints and only OnEnable does. Printing
		// repeats every frame until something is shown, or every frame indefinitely when
		// disableAfterLoadOnce is off.
		if(waitTime < 0 && !onEnableInstead)
		{
			Print();
			if(disableAfterLoadOnce && hasDisplayed)
			{
				this.enabled = false;
			}
		}
		else
			waitTime--;
	}
	
	void Print()
	{
		if(team)
		{
			PrintChosenTeamData( objectName, team.info );
		}
		else if(setTeamsForMatch)
		{
			if(setTeamsForMatch.hasLoaded)
			{
				// chasing_ is eight characters and defending_ is ten, so "chasing_teamname"
				// reaches PrintChosenTeamData as "teamname".
				if(objectName.StartsWith("chasing_")) 
					PrintChosenTeamData( objectName.Substring(8), setTeamsForMatch.chasing.team );
				else if(objectName.StartsWith("defending_")) 
					PrintChosenTeamData( objectName.Substring(10), setTeamsForMatch.defending.team );
			}
		}
		else if(tournamentStub != null)
		{
			if(tournamentStub.pool.tournamentStarted)
			{
				PrintTournamentPoolData( objectName, tournamentStub.pool );
			}
		}
		else if(tournamentSaveDataName.Length > 0)
		{
			// CURRENTTOURNAMENT reads the active save. Any other name prints every current
			// tournament whose name matches it.
			if(tournamentSaveDataName != "CURRENTTOURNAMENT")
			{
				foreach(TournamentSaveData target in PlayerData.currentTournaments)
				{
					if(target.tournament != null)
					{
						if(target.tournament.name == tournamentSaveDataName)
						{
							PrintTournamentPoolData( objectName, target.tournament );
						}
					}
				}
			}
			else
			{
				PrintTournamentPoolData( objectName, TournamentData.saveData.tournament );
			}
		}
		else if(choosePlayerTeam)
		{
			PrintChosenTeamData( objectName, choosePlayerTeam.GetChosenTeam().info );
		}
		else if(postMatchStats)
		{
			if(postMatchStats.finishedMatch != null)
			{
				// Both sides get the same match; PrintMatchData checks objectName again to pick
				// the side.
				if(objectName.StartsWith("chasing_")) 
					PrintMatchData( objectName.Substring(8), postMatchStats.finishedMatch );
				else if(objectName.StartsWith("defending_")) 
					PrintMatchData( objectName.Substring(10), postMatchStats.finishedMatch );
			}
		}
		else if(teamChooseDisplay)
		{
			PrintChosenTeamData( objectName, teamChooseDisplay.team.info );
		}
		else if(matchReferee)
		{
			if(objectName.StartsWith("chasing_"))
			{
				if(MatchData.match != null)
					PrintChosenTeamData( objectName.Substring(8), MatchData.match.chasing.team );
			}
			else if(objectName.StartsWith("defending_"))
			{
				if(MatchData.match != null)
					PrintChosenTeamData( objectName.Substring(10), MatchData.match.defending.team );
			}
		}
	}
	
	public void PrintTournamentPoolData(string arg, TournamentPool pool)
	{
		if(arg.StartsWith("grouplist_")) // group standings
		{
			// The characters after the ten-character prefix must parse as an integer, so
			// "grouplist_2" shows group 2. Convert.ToInt32 throws on non-numeric text.
			int groupIndex = Convert.ToInt32( arg.Substring(10).Trim() );
			
			string text = pool.groups[groupIndex].name + "     / W / L / T / NRR / pts \n";
			List<TournamentTeam> standings = new List<TournamentTeam>();
			standings.AddRange(pool.groups[groupIndex].teams);
			// Sorts by points, highest first, by comparing y to x. List.Sort is unstable, so teams
			// level on points may appear in any order.
			standings.Sort(( TournamentTeam x, TournamentTeam y) => { return pool.GetPoints(y).CompareTo(pool.GetPoints(x)); } );
			
			foreach(TournamentTeam entry in standings)
				text += (entry.team.name + " " + entry.wins + "/" + entry.losses + "/" + entry.ties + "/" + entry.netRunRate + "/ " + pool.GetPoints(entry) + " pts" + "\n");
			
			Print (text);
		}
		else if(arg.StartsWith("matchlist_")) // group matches
		{
			int groupIndex = Convert.ToInt32( arg.Substring(10).Trim() );
			
			string text = string.Empty;
			// Unlike grouplist_, an out-of-range index here prints an empty string.
			if(pool.groups.Count > groupIndex) // supports pool
			{
				text =  pool.groups[groupIndex].name + "\n";
				foreach(Match match in pool.groups[groupIndex].matches)
				{
					text += (match.ToString() + "\n");
				}
			}
			
			Print (text);
		}
		else if( arg.StartsWith("matchresult_") )
		{
			string text = string.Empty;
			
			if(arg.EndsWith("final"))
			{
				// Prints the winner only when the last group is named Final and both its winners
				// and the pool's tournamentWinner are set; otherwise the text is cleared.
				if(pool.groups[ pool.groups.Count - 1 ].name == "Final")
					if(pool.groups[ pool.groups.Count - 1 ].winners != null)
					if(pool.tournamentWinner != null)
					text += (pool.tournamentWinner.ToString() + "\n");
				
			}
			Print(text);
		}
		else if( arg.StartsWith("final") )
		{
			// Uses the same index parsing from character 10 on, so the argument needs at least ten
			// characters before the number.
			int groupIndex = Convert.ToInt32( arg.Substring(10).Trim() );
			
			string text = string.Empty;
			
			if(pool.groups.Count > groupIndex)
			{
				foreach(Match match in pool.groups[groupIndex].matches)
				{
					text += (match.ToString() + "\n");
				}
			}
			Print (text);
		}
		else if(arg.StartsWith("myteam_"))
		{
			// myteam_ is seven characters, tournamentMyTeam_ is seventeen and winners_ is eight.
			PrintChosenTeamData (arg.Substring(7), pool.GetMyTeam().team);
		}
		else if(arg.StartsWith("tournamentMyTeam_"))
		{
			if(TournamentData.saveData.tournament != null)
				PrintChosenTeamData (arg.Substring(17), TournamentData.saveData.GetMyTeam().team);
		}
		else if(arg.StartsWith("winners_"))
		{
			PrintChosenTeamData (arg.Substring(8), TournamentData.saveData.tournament.tournamentWinner.team);
		}
	}
	
	void PrintChosenTeamData(string arg, TeamInfo t) 
	{
		Team teamData = null;
		
		if(arg.StartsWith("teamname"))
		{
			Print ( t.name );
		}
		else if(arg.StartsWith("playerlist"))
		{
			string players = string.Empty;
			
			for(int n = 0; n < t.cricketers.Count; n++)
			{
				Cricketer c = t.cricketers[n];
				// With firstxi, the list stops after eleven names, indices 0 to 10.
				if(arg.Contains("firstxi") && n >= 11) break;
				
				if(arg.EndsWith ("lastonly"))
				{
					players += (c.lastName + "\n");
				}
				else if(arg.EndsWith ("full"))
				{
					players += (c.firstName + " " + c.lastName + "\n");
				}
				else if(arg.EndsWith ("pref"))
				{
					players += (c.PrefName() + "\n");
				}
			}
			// Drops the final newline. At least one name must have been added, since an empty
			// string has no character to cut.
			players = players.Substring(0, players.Length -1);
			
			Print ( players );
		}
		else if(arg.StartsWith("teamlogo"))
		{
			if(GetComponent<Image>())
			{
				if(MasterList.teamDatabase.TryGetValue(t.ID, out teamData))
				{
					GetComponent<Image>().sprite = teamData.logoSprite;
					hasDisplayed = true;
				}
			}
			else
			{
				if(MasterList.teamDatabase.TryGetValue(t.ID, out teamData))
				{
					GetComponent<Renderer>().sharedMaterial = teamData.logo;
					hasDisplayed = true;
				}
			}
		}
		else if(arg.Contains("teamkit"))
		{
			// Matched with Contains, so teamkit may appear anywhere in the argument. A
			// SkinnedMeshRenderer takes priority over a MeshRenderer.
			if(GetComponent<SkinnedMeshRenderer>())
			{
				if(MasterList.teamDatabase.TryGetValue(t.ID, out teamData))
				{
					GetComponent<SkinnedMeshRenderer>().sharedMaterial = teamData.kit;
					hasDisplayed = true;
				}
			}
			else if(GetComponent<MeshRenderer>())
			{
				if(MasterList.teamDatabase.TryGetValue(t.ID, out teamData))
				{
					GetComponent<Renderer>().sharedMaterial = teamData.kit;
					hasDisplayed = true;
				}
			}
		}
		else if(arg.StartsWith("kitnumber"))
		{
			// Only the colour changes here; the number text itself is not written.
			if(GetComponent<Text>())
			{
				if(MasterList.teamDatabase.TryGetValue(t.ID, out teamData))
				{
					GetComponent<Text>().color = teamData.kitNameColour;
					hasDisplayed = true;
				}
			}
			else
			{
				
				if(MasterList.teamDatabase.TryGetValue(t.ID, out teamData))
				{
					GetComponent<Renderer>().sharedMaterial.color = teamData.kitNameColour;
					hasDisplayed = true;
				}
			}

		}
		else if(arg.StartsWith("score"))
		{
			// Checks the full objectName, not arg, to tell the chasing side from the other one.
			// The other side shows chaseTarget minus one, so 151 shows as 150.
			if(objectName.StartsWith("chasing_")) 
			{
                Print (MatchData.match.chasingStats.CalculateTotalScore() + "/" + MatchData.match.chasingStats.wicketsFallen);
            }
            else // chaseTarget, chaseTargetWickets
            {
                Print((MatchData.match.chaseTarget - 1) + "/" + MatchData.match.chaseTargetWickets);
            }
		}
		else if(arg.StartsWith("overs"))
		{
			// The chasing side shows balls bowled in the current inning and the other side shows
			// chaseTargetBalls, both through chasingStats.ConvertOvers.
			if(objectName.StartsWith("chasing_")) 
                Print(MatchData.match.chasingStats.ConvertOvers(MatchData.match.GetInning().GetBallsBowled()) + " overs");
            else
            {
                Print(MatchData.match.chasingStats.ConvertOvers(MatchData.match.chaseTargetBalls) + " overs");
            }
		}
	}
	
    void PrintMatchData(string arg, Match m) 
	{
		if(arg.StartsWith("score"))
		{
			if(objectName.StartsWith("chasing_")) 
				Print ( m.chasingStats.CalculateTotalScore() + "/" + m.chasingStats.wicketsFallen );
            else 
                Print ((m.chaseTarget - 1) + "/" + m.chaseTargetWickets);
		}
		else if(arg.StartsWith("overs"))
		{
			if(objectName.StartsWith("chasing_")) 
                Print (m.chasingStats.ConvertOvers(m.GetInning().GetBallsBowled()) + " overs");
            else 
                Print (m.chasingStats.ConvertOvers(m.chaseTargetBalls) + " overs");
		}
    }

    void Print (string s)
    {
        // A TextMesh wins over a UI Text. With neither, nothing is shown and hasDisplayed stays
        // false.
        if(GetComponent<TextMesh>())
        { 
            GetComponent<TextMesh>().text = s;
            hasDisplayed = true;
        }
        else if(GetComponent<Text>())
        { 
            GetComponent<Text>().text = s;
            hasDisplayed = true;
        }
    }
}
