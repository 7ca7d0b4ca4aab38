/*
 * Keeps the player's whole save state in static fields shared across the game, with helpers to
 * reset it, to add, replace or remove tournament and sequence records, to edit the unlocked team
 * list, and to report achievements and leaderboard scores. Tournament records are matched by
 * tournament name when added but by tournament ID when deleted. Sequence records are matched by
 * their string ID. UseCode saves to disk straight away through SaveLoad.Save.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public static class PlayerData {
	public static bool __hasLoaded = false;
	public static bool __IS_DEBUG = false;

	public static int gameVersion = 82;
	public static int version = 13;
	public static int credits = 0;
	public static bool hasDisabledAds = false;
	public static string squadData {get; set;}
	[SerializeField]
	public static List<TournamentSaveData> currentTournaments = new List<TournamentSaveData>();

	public static List<int> unlockedTeams = new List<int>(){10,11,12,13,14};
	public static List<int> purchasedTeams = new List<int>();
	public static PlayerStats statistics = new PlayerStats();
	public static Xperience xpa = new Xperience();
	public static AchivementData ach = new AchivementData ();
	public static Match currentMatch = new Match(string.Empty,null,null,0,0,0,true,true, 1,true);
	public static List<SequenceMatchesData> currentSequenceMatches = new List<SequenceMatchesData>();
	public static LevelXP level = new LevelXP(0,0);
	public static List<int>tournamentsWon = new List<int>();
	public static List<Trophy> trophies = new List<Trophy> ();
	public static List<UnlockCode> codesUsed = new List<UnlockCode>();

	public static List<string> codesUsed_new = new List<string>();
	public static int squadVersion = 0;
	public enum TournamentType{Tournament,Sequence};
	public static PlayerData.TournamentType currentTournamentType = PlayerData.TournamentType.Tournament;

	public static bool signedInToGoogle = false;


	/// <summary>
	/// Builds every list and object anew, so nothing from the previous save stays referenced.
	/// squadData becomes an empty string rather than its initial null. gameVersion, version,
	/// currentTournamentType and the load, debug and sign-in flags are left as they are.
	/// </summary>
	public static void SetupNewPlayerSave(){
		credits = 0;
		hasDisabledAds = false;
		currentTournaments = new List<TournamentSaveData>();
		unlockedTeams = new List<int>(){10,11,12,13,14};
		purchasedTeams = new List<int>();
		statistics = new PlayerStats();
		xpa = new Xperience();
		ach = new AchivementData();
		currentMatch = new Match(string.Empty,null,null,0,0,0,true,true, 1,true);
		level = new LevelXP(0,0);
		tournamentsWon = new List<int>();
		trophies = new List<Trophy> ();
		codesUsed = new List<UnlockCode>();
		currentSequenceMatches = new List<SequenceMatchesData>();
		codesUsed_new = new List<string>();
		squadData = string.Empty;
		squadVersion = 0;


		Debug.Log("Setting up new Player Save");
	}
	/// <summary>
	/// Replaces the entry whose tournament name matches, or appends if none does, so saving one
	/// tournament twice keeps a single entry.
	/// </summary>
	public static void AddTournamentToSave(TournamentSaveData saveData){
		for(int i = 0; i < currentTournaments.Count;i++){
			if(currentTournaments[i].tournament.name == saveData.tournament.name){
				currentTournaments[i] = saveData;
				return;
			}
		}
		currentTournaments.Add(saveData);
	}
	/// <summary>
	/// No duplicate check is made here; DeleteTeamFromUnlockList uses RemoveAll, so every copy of
	/// the ID is removed.
	/// </summary>
	public static void AddTeamToUnlockList(Team team){
		unlockedTeams.Add(team.info.ID);
	}
	public static void DeleteTeamFromUnlockList(Team team){
		unlockedTeams.RemoveAll(r=>r == team.info.ID);
	}
	public static void DeleteTournament(TournamentSaveData saveData){
		DeleteTournament(saveData.tournament);
	}
	public static void DeleteTournament(TournamentPool tournament){
		DeleteTournament(tournament.ID);
	}
	/// <summary>
	/// Returning right after Remove matters, because changing a List inside foreach makes the next
	/// iteration throw. Only the first match is removed, and TournamentData.saveData is cleared
	/// only when a match is found.
	/// </summary>
	public static void DeleteTournament(int id){
		foreach (TournamentSaveData data in currentTournaments) {
			
			Debug.LogError("CHECK TOURNAMENT "+data.tournament.ID +" VS "+ id);
			if(data.tournament.ID == id) {
				currentTournaments.Remove(data);
				TournamentData.saveData = null;
				Debug.LogError("DELETED TOURNAMENT "+id);
				return;
			}
		}
		Debug.LogError("FAILED TO DELETE "+id);
	}




	/// <summary>
	/// Entries with a null ID are skipped. Returns null when nothing matches, which includes a null
	/// argument, since Equals(null) is false.
	/// </summary>
	public static SequenceMatchesData FindSequenceMatches(string ID){
		foreach (SequenceMatchesData data in currentSequenceMatches) {
			if(data.ID!=null && data.ID.Equals(ID))
				return data;
		}
		return null;
	}
	/// <summary>
	/// Replaces the entry with the same ID in place, otherwise appends it.
	/// </summary>
	public static void AddSequenceMatches(SequenceMatchesData sequence){
		for(int i = 0; i < currentSequenceMatches.Count;i++){
			if(currentSequenceMatches[i].ID == sequence.ID){
				currentSequenceMatches[i] = sequence;
				return;
			}
		}
		Debug.LogError("ADDING SEQUENEC DATA:  " + sequence.ToString());
		currentSequenceMatches.Add(sequence);
	}
	public static void DeleteSequenceMatches(SequenceMatchesData sequence){
		DeleteSequenceMatches(sequence.ID);

	}
	/// <summary>
	/// Same return-after-Remove rule as DeleteTournament; an unknown ID changes nothing.
	/// </summary>
	public static void DeleteSequenceMatches(string id){
		foreach (SequenceMatchesData data in currentSequenceMatches) {
			if(data.ID != null){
				Debug.LogError("Check " +data.ID+" vs "+ id);
				if(data.ID.Equals(id)) {
					Debug.LogError("DELETE " +data.ID);
					currentSequenceMatches.Remove(data);
					return;
				}
			}
		}
	}
	/// <summary>
	/// Assigns a new list instead of clearing the old one, so code still holding the old list keeps
	/// its contents.
	/// </summary>
	public static void DeleteAllTournaments(){
		currentTournaments = new List<TournamentSaveData>();
		TournamentData.saveData = null;

	}
	/// <summary>
	/// The local record is updated even when the player is not signed in, but callback runs only
	/// after a Social report, so it may never be called.
	/// </summary>
	public static void SetAchievement(bool condition, string achievement, double completion, System.Action<bool> callback){
		if(condition){
			if(ach != null)
				ach.SetAchievement(achievement, completion);
			if(signedInToGoogle){
				Social.ReportProgress(achievement, completion, (bool success)=>{
					callback(success);
				});
			}
		}
	}
	/// <summary>
	/// callback fires only when condition holds and the player is signed in.
	/// </summary>
	public static void SetLeaderboard(bool condition, int score, string leaderboard, System.Action<bool> callback){
		if(condition && signedInToGoogle){
			Social.ReportScore(score, leaderboard, (bool success)=>{
				callback(success);
			});
		}
	}

	/// <summary>
	/// Appends without checking for repeats, then saves at once so the used code survives a
	/// restart.
	/// </summary>
	public static void UseCode (string unlockCode){
		Debug.Log("ADD CODE TO LIST AND SAVE");
		codesUsed_new.Add(unlockCode);
		SaveLoad.Save();
		Debug.Log("CODES UNLOCKED: "+codesUsed_new.Count);
	}
}
