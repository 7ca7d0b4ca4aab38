using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SequenceMatchesData{
	public string ID;
	public string dataString = string.Empty;
	public List<StarredMatch> matches; 

	public int starsEarned;
	public int currentMatch;

	Match currentMatchData;

	public SequenceMatchesData(){
		matches = new List<StarredMatch>();
	}

	public void SetData(SequenceStarredMatchesData source){
		ID = source.ID;
		matches = source.matches;
		currentMatch = 0;
	}

	public void SetCurrentMatch(int val){
		if(matches.Count > val) {
			Debug.Log("Set current Match: " + val);
			currentMatch = val;
		}
	}

	public StarredMatch GetCurrentMatch(){
		return matches[currentMatch];
	}

	public void SaveMatchProgress(Match m) {
		Debug.LogWarning("SET MATCH SCENARIO AS " + m.ToString());
		currentMatchData = ObjectCopier.Clone(m);
	}

	public Match LastPlayedMatch() {
			return currentMatchData;
	}

	public void ClearLastPlayedMatch() {
		currentMatchData = null;
	}

	internal void LoadMatchesNew(List<StarredMatch> newMatchesList){
		if(matches == null) {
			matches = new List<StarredMatch>();
		}

		foreach(StarredMatch m in newMatchesList) {
			AddNewMatch(m);
		}
	}

	public void AddNewMatch(StarredMatch m) {
		for(int i=0; i<matches.Count; i++){
			if(m.id == matches[i].id ) {
				if(matches[i].version < m.version) {
					Debug.LogError("REPLACE OLD VERSION (" + matches[i].version + ") WITH MATCH " + m.ToString() );
					matches[i] = new StarredMatch(m.id, m.match, m.starsRequired, m.goals,0, m.name, m.subtitle, m.version);
				}
				
				return;
			}
		}
		
		Debug.LogError("ADD NEW MATCH " + m.ToString());
		matches.Add(m);
	}

	internal void StartMatch(int index){
		SetCurrentMatch(index);
		
		if(LastPlayedMatch() == null){
			Debug.Log("Replace with: " + GetCurrentMatch().name);
			SaveMatchProgress(GetCurrentMatch().match);
		} else{
			Debug.Log("Continue: " + LastPlayedMatch().tournamentName);
		}
		
		MatchData.match = LastPlayedMatch();
		MatchData.match.isMatchStarted = false;
			
		PlayerData.currentTournamentType = PlayerData.TournamentType.Sequence;
	}

	public void SetStars(string id, int stars){
		StarredMatch m = matches.Find(r=> r.id.Equals(id));
		if(m != null) {
			m.SetStar(stars);
		}
	}

	public void RecountStars(){
		int stars = 0;
		foreach(StarredMatch m in matches) {
			stars += m.bestStar;
		}
		starsEarned = stars;
	}

	public void MatchFinished() {
		if(currentMatchData != null) {
			currentMatchData.isMatchComplete = true;
		}
		RecountStars();
	}

	public string ToString(){
		string s = " " + ID;
		foreach(StarredMatch m in matches) {
			s += "\n" + m.ToString();
		}
		return ID + " with " + matches.Count + " matches\n + " + s;
	}
}

[System.Serializable]
public class StarGoal {
	public Condition.ConditionType type;
	public int value;
	public int secondaryValue = 0;
	public bool isComplete = false;
	
	public StarGoal() {

	}

	public bool CheckGoalComplete(int value) {
		if(!isComplete) {
			if(type == Condition.ConditionType.BallsLeft || type == Condition.ConditionType.PlayerScore || type == Condition.ConditionType.ChaseTarget) {
				isComplete = value >= this.value;
			} else if(type == Condition.ConditionType.BallsTaken || type ==  Condition.ConditionType.PlayerBalls || type == Condition.ConditionType.WicketsLost) {
				isComplete = value <= this.value;
			}
		}
		return isComplete;
	}

	public string StarString() {
		string r = string.Empty;
		switch(type){
			case Condition.ConditionType.BallsLeft:
				r = "With " + value + " balls remaining";
			break;
			case Condition.ConditionType.BallsTaken:
				r = "Using " + value + " balls or less";
			break;
			case Condition.ConditionType.PlayerBalls:
				r = "With " + DownloadTeamsData.MakeCricketer(secondaryValue).PrefName() + " using less than " + value + " balls";
			break;
			case Condition.ConditionType.PlayerScore:
				r = "With " + DownloadTeamsData.MakeCricketer(secondaryValue).PrefName() + " scoring " + value + " runs";
			break;
			case Condition.ConditionType.WicketsLost:
				r = "With " + (10 - value) + " wickets in hand";
			break;
			case Condition.ConditionType.ChaseTarget:
				r = "Chase " + value + " runs";
			break;
		}
		return r;
	}
}

[System.Serializable]
public class StarredMatch {
	public string id;
	public string name;
	public string subtitle = string.Empty;
	public Match match;
	public int bestStar;
	public int starsRequired;
	public int version = 0;

	public List<StarGoal> goals;

	public StarredMatch() {
	}

	public StarredMatch(string _id, Match m, int starsReq, List<StarGoal> goals, int stars = 0, string name = "", string subtitle = "", int version = 0){
		id = _id;
		match = m;
		starsRequired = starsReq;
		bestStar = stars;
		this.goals = goals;
		this.name = name;
		this.subtitle = subtitle;
		this.version = version;
	}

	public int CountStarsGoals() {
		int stars = 0;
		foreach(StarGoal g in goals) {
			if(g.isComplete) {
				stars++;
			}
		}
		SetStar(stars);
		return bestStar;
	}

	public void SetStar(int stars){
		bestStar = Mathf.Clamp( Mathf.Max(stars, bestStar),0 , 3);
		if(bestStar >= 3) {
			PlayerData.SetAchievement(!PlayerData.ach.hasAshes3Stars, GPGStr.ach_Ashes3Stars, 100, (bool success)=>{
				PlayerData.credits += 50;
				PlayerData.ach.hasAshes3Stars = true;
			});
		}
	}

	public string ToString() {
		return this.match.ToString() + " (" + this.bestStar + "/3), " + this.starsRequired + "req, v" + this.version;
	}
}

public class SequenceStarredMatchesData : MonoBehaviour{
	public TextAsset dataFile;
	public string url = "http://scenario-host.example/temp/scenarios/AshesScenarios.txt" ;
	public string url_version = "http://scenario-host.example/temp/scenarios/AshesScenarios_version.txt" ;
	
	public string downloadedDataString = string.Empty;

	public string ID;
	public List<StarredMatch> matches;

	public UI_Subcontinent_MatchList uiList;

	public GameObject[] loading;

	public GameObject allComplete;
	public RectTransform allCompleteSliderParent;

	public delegate void DownloadedData();
	public static event DownloadedData OnDownloadedData;

	public delegate void SequenceLoadComplete();
	public static event SequenceLoadComplete OnSequenceLoadComplete;

	void OnEnable () {
		TeamsData.OnLoadedData += LoadData;
		OnDownloadedData += Setup;
	}
	
	void OnDisable () {
		TeamsData.OnLoadedData -= LoadData;
		OnDownloadedData -= Setup;
	}
	
	public void Awake(){
		SeqData.sequence = new SequenceMatchesData();
		UpdateUI();
	}
	
	public void LoadData(){
		OverrideLoadLocalData();
		
		CheckDownloadData();
	}

	public void CheckDownloadData() {
		foreach(GameObject g in loading) {
			g.SetActive(true);
		}
		OverrideLoadLocalData();
		OnDownloadedData();
	}

	IEnumerator GetTextFromWWW(){
		#if UNITY_ANDROID || UNITY_IOS
		Debug.LogWarning("Download scenario data start");
		#endif
		
		bool downloadOnlineData = false;
		if(!PlayerPrefs.HasKey("ScenarioDataText_" + ID)){
			PlayerPrefs.SetInt("ScenarioDataText_" + ID, 0);
		}
		
		if(!PlayerPrefs.HasKey("ScenarioDownloadTime_" + ID)){
			PlayerPrefs.SetInt("ScenarioDownloadTime_" + ID, -1);
		}
		
		int localVersion = PlayerPrefs.GetInt("ScenarioDataText_" + ID);
		int lastDownloadTime = PlayerPrefs.GetInt("ScenarioDownloadTime_" + ID);
		
		int onlineVersion = localVersion;
		
		int howLongSince = Mathf.Abs(lastDownloadTime - (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMinutes);	//minutes since 1970
		#if UNITY_ANDROID || UNITY_IOS
		Debug.LogWarning("Last downloaded : " + howLongSince + " min ago");
		#endif
		if(howLongSince > 10){
			#if UNITY_ANDROID || UNITY_IOS
			Debug.LogWarning("Trying to download version data");
			#endif
			
			downloadOnlineData = true;
			WWW www = new WWW(url_version);
			#if UNITY_ANDROID || UNITY_IOS
			Debug.LogWarning(www.progress*100 + "% downloaded");
			#endif
			yield return www;
			#if UNITY_ANDROID || UNITY_IOS
			Debug.LogWarning("Version date server connection complete");
			#endif
			
			if(www.error != null) {
				downloadOnlineData = false;
				#if UNITY_ANDROID || UNITY_IOS
				Debug.LogWarning("Using local scenario Data, error: " + www.error);
				#endif
			}else{
				onlineVersion = DownloadTeamsData.ConvertString( www.text);
				#if UNITY_ANDROID || UNITY_IOS
				Debug.LogWarning("Online version " + onlineVersion + " vs local " + localVersion);
				#endif
				if(localVersion >= onlineVersion) {
					#if UNITY_ANDROID || UNITY_IOS
					Debug.LogWarning("All up to date with version " + localVersion);
					#endif
					downloadOnlineData = false;
				}
			}
		}
		
		#if UNITY_ANDROID || UNITY_IOS
		Debug.LogWarning("Need to download scenarios? " + downloadOnlineData);
		#endif
		
		if(downloadOnlineData) {
			#if UNITY_ANDROID || UNITY_IOS
			Debug.LogWarning("Download scenario data!~");
			#endif
			
			WWW www = new WWW(url);
			#if UNITY_ANDROID || UNITY_IOS
			Debug.LogWarning(www.progress*100 + "% downloaded");
			#endif
			yield return www;
			if(www.error != null) {
				OverrideLoadLocalData();
			} else {
				lastDownloadTime = (int)(System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMinutes;
				PlayerPrefs.SetInt("ScenarioDownloadTime_" + ID, lastDownloadTime);
				downloadedDataString = www.text;
				PlayerPrefs.SetInt("ScenarioDataText_" + ID, onlineVersion);
				#if UNITY_ANDROID || UNITY_IOS
				Debug.LogWarning("Using online scenario data, downloaded at " + lastDownloadTime + " minutes");
				#endif
			}
		} else {
			if(downloadedDataString.Length < 10) {
				OverrideLoadLocalData();
			}
		}
		
		OnDownloadedData();
	}

	public void OverrideLoadLocalData(){
		bool foundData = false;
		if(SeqData.sequence != null && SeqData.sequence.dataString.Length > 10) {
			downloadedDataString = SeqData.sequence.dataString;
			foundData = true;
			#if UNITY_ANDROID || UNITY_IOS
			Debug.LogWarning("download FAIL, Using latest local scenario data");
			#endif
		}
		if(!foundData) {
			downloadedDataString = dataFile.text;
			#if UNITY_ANDROID || UNITY_IOS
			Debug.LogWarning("local scenario data not found, loading from text asset");
			#endif
		}
		
		foreach(GameObject g in loading) {
			g.SetActive(false);
		}
	}
	
	void Setup () {
		DownloadFromFileJSON(downloadedDataString);
		
		SequenceMatchesData sequence = PlayerData.FindSequenceMatches(ID);
		
		if(sequence != null) {
			Debug.LogError("FOUND SEQUENCE MATCH");
			
			SeqData.sequence = sequence;
			
		} else {
			Debug.LogError("CREATE NEW SEQUENCE");
			StartNewSequence();
		}
		SeqData.sequence.LoadMatchesNew(matches);
		
		SaveSequenceData();
		
		SeqData.sequence.RecountStars();		//if it was done without saving after the match
		
		UpdateUI();
		if(SeqData.sequence.LastPlayedMatch() != null) {
			Debug.Log("Any saved matches? " + SeqData.sequence.LastPlayedMatch().ToString());
			Debug.Log("Any saved matches? " + SeqData.sequence.LastPlayedMatch().isMatchStarted.ToString());
			if(SeqData.sequence.LastPlayedMatch().isMatchComplete) {
				FinishedMatchContinue();
			}
		}
		
		if(OnSequenceLoadComplete != null) {
			OnSequenceLoadComplete();
		}
		
		foreach(GameObject g in loading) {
			g.SetActive(false);
		}
	}
	
	public void StartNewSequence(){
		SeqData.sequence = new SequenceMatchesData();
		
		SeqData.sequence.SetData(this);
	}
	
	void SaveSequenceData() {
		PlayerData.AddSequenceMatches(SeqData.sequence);
		Debug.Log("SAVING SEQUENCE MATCHES");
		SaveLoad.Save();
	}

	public void UpdateUI(){
		uiList.Populate(SeqData.sequence);

		if(allComplete != null && SeqData.sequence.matches != null && SeqData.sequence.matches.Count > 1 && SeqData.sequence.matches[SeqData.sequence.matches.Count-1].bestStar > 0) {
			allComplete.SetActive(true);
			if(allCompleteSliderParent != null) {
				allCompleteSliderParent.localPosition = new Vector3(-721072.1f, allCompleteSliderParent.localPosition.y, allCompleteSliderParent.localPosition.z);
			}

			PlayerData.SetAchievement(!PlayerData.ach.hasWonSubcontinent, GPGStr.ach_Subcontinent, 100, (bool success)=>{
				PlayerData.credits += 100;
				PlayerData.ach.hasWonSubcontinent = true;
			});
			PlayerData.SetAchievement(!PlayerData.ach.hasGotAllStarsSubcontinent && SeqData.sequence.starsEarned == SeqData.sequence.matches.Count * 3, GPGStr.ach_SubcontinentStars, 100, (bool success)=>{
				PlayerData.credits += 200;
				PlayerData.ach.hasGotAllStarsSubcontinent = true;
			});

			Debug.Log("Find trophies for " + SeqData.sequence.matches[0].match.chasing.team.ID);
			Trophy checkTrophy = PlayerData.trophies.Find(rs=>rs.teamID == SeqData.sequence.matches[0].match.chasing.team.ID);
			if(checkTrophy == null) {
				League findLeague = MasterList.masterList.leagues.Find(rs=>rs.name == SeqData.sequence.ID);
				Debug.Log("Find leageues for " + SeqData.sequence.ID);
				if(findLeague != null) {
					Debug.Log("ADD TROPHY: " + findLeague.name);
					PlayerData.trophies.Add(new Trophy(findLeague.ID, SeqData.sequence.matches[0].match.chasing.team.ID, System.DateTime.Now.ToFileTimeUtc()) );
					SaveLoad.Save();
				}
			}
		}
	}
	
	public string ToString(){
		string s = string.Empty;
		if(matches != null){
			foreach(StarredMatch ss in matches) {
				s += "\n" + ss.ToString();
			}
		}
		return s;
	}
	
	
	public void DownloadFromFileJSON(string data){
		Debug.Log("Start downloading JSON data");
		var root = SimpleJSON.JSON.Parse(data);
		var matchesJson = root["matches"];
		ID = (string)root["name"];
		matches = new List<StarredMatch>();		//a new list each time, so the one a sequence took is not added to again
		for(int i=0; i<matchesJson.Count; i++){
			var matchJson = matchesJson[i];
			Debug.Log(i + ": " + (string)matchJson["name"]);
			Debug.Log((string)matchJson["chasing"] + " : chaseing" + matchJson[0].Tag.ToString() );
			Debug.Log((string)matchJson["defending"] + " : defending" );
			TournamentTeam home = new TournamentTeam(MasterList.GetTeam(matchJson["chasing"].AsInt).info);
			TournamentTeam away = new TournamentTeam(MasterList.GetTeam(matchJson["defending"].AsInt).info);
			Match match = new Match((string)root["name"], home, away, matchJson["overs"].AsInt, 0,0, matchJson["allowTies"].AsBool, matchJson["pointsCount"].AsBool, matchJson["difficultyMultiplier"].AsFloat, true);
			match.type = (Match.MatchType)System.Enum.Parse(typeof(Match.MatchType), (string)matchJson["matchType"]);
			match.ballType = matchJson["ballType"].AsInt;
			match.currentInning = matchJson["currentInning"].AsInt;

			var inningsJson = matchJson["innings"];
			match.innings = new List<Inning>();
			if(inningsJson != null) {
				for(int k=0; k<inningsJson.Count; k++) {
					Debug.Log("Inning " + (k+1));
					
					Debug.Log("Get team ID: " + inningsJson[k]["teamID"].AsInt + " vs PLAYER: " + home.team.ID);
					if(inningsJson[k]["teamID"].AsInt == away.team.ID) {
						match.innings.Add(new Inning(away.team, home.team));
						Debug.Log("add inning 2: " + away.team.ID);
					} else {
						match.innings.Add(new Inning(home.team, away.team));
						Debug.Log("add inning 1: " + home.team.ID);
					}
					var bowlersJson = inningsJson[k]["bowlers"];
					var bowlerIDs = new int[bowlersJson.Count];
					for(int mm = 0; mm < bowlersJson.Count; mm++) {
						bowlerIDs[mm] = inningsJson[k]["bowlers"][mm].AsInt;
					}
					
					match.GetInning().defendingStats.PresetData(bowlerIDs);
					match.GetInning().SortBowlers();
					
					var battingJson = inningsJson[k]["battingStats"];
					var battingStats = new int[battingJson.Count][];
					for(int mm=0; mm<battingJson.Count; mm++) {
						var batterJson = inningsJson[k]["battingStats"][mm];
						var batterStats = new int[batterJson.Count];
						for(int nn=0; nn<batterJson.Count; nn++) {
							batterStats[nn] = batterJson[nn].AsInt;
						}
						battingStats[mm] = batterStats;
					}

					match.GetInning().chasingStats.PresetData(inningsJson[k]["wicketsFallen"].AsInt, inningsJson[k]["extras"].AsInt, new int[] { inningsJson[k]["notOut"][0].AsInt, inningsJson[k]["notOut"][1].AsInt} , battingStats, match.GetInning().defendingStats.bowlers);
				}

				match.chasingStats = match.GetInning().chasingStats;
				match.defendingStats = match.GetInning().defendingStats;
			}

			match.isMatchStarted = match.innings.Count > 0;

			var difficulty = matchJson["difficultyLevel"];
			if(difficulty != null) {
				match.difficulty = (Match.DifficultyMode)System.Enum.Parse(typeof(Match.DifficultyMode), difficulty.Value);
			}
			var unchangeable = matchJson["difficultyUnchangeable"];
			if(unchangeable != null) {
				match.setDifficultyUnchangeable = unchangeable.AsBool;
			}

			var fixedOvers = matchJson["setOvers"];
			if(fixedOvers != null) {
				match.oversUnchangeable = fixedOvers.AsBool;
			}

			var winConditions = matchJson["winConditions"];
			match.winConditions = new ConditionSet(matchJson["win_allConditionsRequired"].AsBool);
			for(int c=0; c<winConditions.Count; c++){
				Condition.ConditionType conditionType = (Condition.ConditionType)System.Enum.Parse(typeof(Condition.ConditionType), (string)winConditions[c]["type"] );
				int conditionValue =  winConditions[c]["value"].AsInt;
				int conditionSecondaryValue = 0;
				if(winConditions[c]["secondaryValue"] != null) {
					conditionSecondaryValue = winConditions[c]["secondaryValue"].AsInt;
				}
				match.winConditions.Add( new Condition(conditionType, conditionValue, conditionSecondaryValue));
			}

			var loseConditions = matchJson["loseConditions"];
			match.loseConditions = new ConditionSet(matchJson["lose_allConditionsRequired"].AsBool);
			for(int c=0; c<loseConditions.Count; c++){
				Condition.ConditionType conditionType = (Condition.ConditionType)System.Enum.Parse(typeof(Condition.ConditionType), (string)loseConditions[c]["type"] );
				int conditionValue =  loseConditions[c]["value"].AsInt;
				int conditionSecondaryValue = 0;
				if(loseConditions[c]["secondaryValue"] != null) {
					conditionSecondaryValue = loseConditions[c]["secondaryValue"].AsInt;
				}
				match.loseConditions.Add( new Condition(conditionType, conditionValue, conditionSecondaryValue));
			}

			foreach(Condition c in match.winConditions.Get()) {
				switch(c.type){
					case Condition.ConditionType.ChaseTarget:
						match.chaseTarget = c.value;
						match.chaseTargetWickets = c.secondaryValue;
					break;
					case Condition.ConditionType.BeatOtherTeamScore:
						int diff = 0;
						for(int q=0; q<match.innings.Count-1; q++) {
							if(match.innings[q].teamBatting.ID == away.team.ID) {
								diff += match.innings[q].chasingStats.CalculateTotalScore();
							} else {
								diff -= match.innings[q].chasingStats.CalculateTotalScore();
							}
						}
						match.chaseTarget = diff;
						match.chaseTargetWickets = c.secondaryValue;
						break;
				}
			}

			List<StarGoal> starGoals = new List<StarGoal>();
			var goals = matchJson["starGoals"];
			for(int j=0; j<goals.Count; j++){
				StarGoal goal = new StarGoal();
				goal.type = (Condition.ConditionType)System.Enum.Parse(typeof(Condition.ConditionType), (string)goals[j]["type"] );
				goal.value =goals[j]["value"].AsInt;
				if(goals[j]["secondaryValue"] != null) {
					goal.secondaryValue = goals[j]["secondaryValue"].AsInt;
				}
				starGoals.Add(goal);
			}
			
			StarredMatch starredMatch = new StarredMatch((string)matchJson["matchID"], match, matchJson["starsRequired"].AsInt,  starGoals, 0, (string)matchJson["name"], (string)matchJson["subtitle"], matchJson["version"].AsInt);	

			matches.Add(starredMatch);
		}
	}
	
	//**DEBUGGING ONLY
	public void Debug_FinishMatch(int index){
		SeqData.sequence.SetCurrentMatch(index);
		
		SeqData.sequence.MatchFinished();
		
		UpdateUI();
		SaveLoad.Save();
	}
	
	public void Debug_DeleteScenarioData(){
		SaveLoad.BackupSave();
		PlayerData.currentSequenceMatches = new List<SequenceMatchesData>();
		SaveLoad.Save();
	}
	
	//**DEBUGGING ONLY END
	
	public void FinishedMatchContinue() {
		Debug.Log("Clearing last played match");
		SeqData.sequence.ClearLastPlayedMatch();
		
		CheckDownloadData();
		
		UpdateUI();
		
		SaveLoad.Save();
	}
	
	public void ContinueLastPlayedMatch() {
		Debug.Log("Continue last played match");
		
		MatchData.match = SeqData.sequence.LastPlayedMatch();
		
		PlayerData.currentTournamentType = PlayerData.TournamentType.Sequence;
		
		UpdateUI();
		
		SaveLoad.Save();
	}
	
	public void RestartLastPlayedMatch() {
		Debug.Log("Restart last played match");
		
		SeqData.sequence.MatchFinished();
		
		SeqData.sequence.ClearLastPlayedMatch();
		
		CheckDownloadData();
		
		UpdateUI();
		
		SaveLoad.Save();
		
		int curM = SeqData.sequence.currentMatch;
		Debug.Log("START NEW MATCH: " + curM);
		Debug.Log("MARCG: " + SeqData.sequence.LastPlayedMatch());
		SeqData.sequence.matches[curM].match.isMatchStarted = false;
		SeqData.sequence.StartMatch(curM);
		
		Debug.Log("MARCG: " + MatchData.match);
		
		PlayerData.currentTournamentType = PlayerData.TournamentType.Sequence;
		
		UpdateUI();
		SaveLoad.Save();
	}
}
