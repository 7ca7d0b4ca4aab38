using UnityEngine;
using System.Collections.Generic;

// Quick-match team picker. A match already waiting to be played (tournament fixture, scenario)
// keeps its teams; otherwise a new quick match is made: the player's side (chasing) from the teams
// the player owns (unlocked or purchased), the opponent (defending) from every registered team.
public class SetTeamsForMatch : MonoBehaviour
{
	const string quickMatchName = "Quick Match";

	public bool hasLoaded = false;
	public TournamentTeam chasing;
	public TournamentTeam defending;

	public int chasingIndex = 0;
	public int defendingIndex = 0;

	private bool isQuickMatch;
	private List<Team> ownedTeams = new List<Team>();
	private List<Team> allTeams = new List<Team>();

	void Awake()
	{
		isQuickMatch = MatchData.match == null || MatchData.match.isMatchStarted || MatchData.match.tournamentName == quickMatchName;
		if (isQuickMatch)
		{
			// Made now so the overs and difficulty pickers find it; the teams follow once the squads load.
			MatchData.match = new Match(quickMatchName, null, null, 10, 0, 0);
			// No tournament's match: the tournament in memory is let go (it stays in the profile) and no scenario's rules apply.
			TournamentData.saveData = null;
			PlayerData.currentTournamentType = PlayerData.TournamentType.Tournament;
		}
		else
		{
			chasing = MatchData.match.chasing;
			defending = MatchData.match.defending;
			hasLoaded = true;
		}
		TeamsData.OnLoadedData += Load;
		Load();
	}

	void OnDestroy()
	{
		TeamsData.OnLoadedData -= Load;
	}

	void Update()
	{
		// Covers MasterTeamList registering the teams after this picker heard OnLoadedData.
		Load();
	}

	void Load()
	{
		if (hasLoaded || MasterList.teamDatabase == null)
			return;

		foreach (Team t in MasterList.teamDatabase.Values)
		{
			allTeams.Add(t);
			if (PlayerData.unlockedTeams.Contains(t.info.ID) || PlayerData.purchasedTeams.Contains(t.info.ID))
				ownedTeams.Add(t);
		}
		Debug.Log(ownedTeams.Count + " teams owned, " + allTeams.Count + " opponents");

		SetChasing(0);
		SetDefending(0, 1);
		hasLoaded = true;
	}

	public void IncreaseIndex(bool isChasing, int amount)
	{
		if (!isQuickMatch || !hasLoaded)
			return;

		if (isChasing)
		{
			SetChasing(chasingIndex + amount);
			// The opponent moves on when it is now the player's own team.
			if (defending.team.ID == chasing.team.ID)
				SetDefending(defendingIndex + 1, 1);
		}
		else
			SetDefending(defendingIndex + amount, amount < 0 ? -1 : 1);
	}

	void SetChasing(int index)
	{
		chasingIndex = Wrap(index, ownedTeams.Count);
		// A copy, so squad swaps change this match and not the registered team.
		chasing = new TournamentTeam(ObjectCopier.Clone(ownedTeams[chasingIndex].info));
		MatchData.match.chasing = chasing;
	}

	// step: the way to go on when the index lands on the player's team.
	void SetDefending(int index, int step)
	{
		defendingIndex = Wrap(index, allTeams.Count);
		if (allTeams[defendingIndex].info.ID == chasing.team.ID)
			defendingIndex = Wrap(defendingIndex + step, allTeams.Count);
		defending = new TournamentTeam(ObjectCopier.Clone(allTeams[defendingIndex].info));
		MatchData.match.defending = defending;
	}

	int Wrap(int index, int count)
	{
		index %= count;
		return index < 0 ? index + count : index;
	}
}
