/*
 * Holds one tournament fixture between a chasing and a defending team and settles its result.
 * AutoplayMatch settles a match without play: it draws a random target and a skill-weighted
 * outcome. For a played match, SetupFirstInning fixes the target from the first-innings score and
 * opens a single Inning. ConditionCheck tests the win and lose condition sets against that inning,
 * and CompleteMatchOutcome turns the final score into an outcome, a margin and XP entries.
 * FinishMatch, which AutoplayMatch calls itself, applies the result to both teams' records and
 * saves. The string and man-of-the-match helpers read the stored outcome, margin and stats
 * afterwards.
 */
using System.Xml.Serialization;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Match
{
    public string tournamentName;
    public int overs;

	public enum DifficultyMode { Amateur, Professional, Legend, CWC2015_qualification }
	/// <summary>
	/// Neither constructor sets this, so it starts at Amateur, the enum's first value;
	/// CWC2015_qualification matches no case in the XP switches and falls back to their defaults.
	/// </summary>
	public Match.DifficultyMode difficulty ;
	public float difficultyMultiplier = 1.0f;

	// First Innings end ball, and other win conditions
	public int chaseTarget;
	/// <summary>
	/// Wickets the first-innings side lost; 10 means they were bowled out, which shortens
	/// chaseTargetBalls.
	/// </summary>
	public int chaseTargetWickets;
	/// <summary>
	/// Length of the first innings in balls, set by RandomizeFirstInningsLength and used for the
	/// fallback man-of-the-match figures.
	/// </summary>
	public int chaseTargetBalls;

	// Match outcome and final stats
	public enum MatchOutcome { Chasing, Tie, Defending }
	public Match.MatchOutcome outcome;
	/// <summary>
	/// Read as wickets in hand when the chasers win, runs short when the defenders win, and 0 on a
	/// tie, as ToStringPost prints it.
	/// </summary>
	public int winBy;
	/// <summary>
	/// Copied from the last inning by CompleteMatchOutcome; left null after AutoplayMatch, which
	/// makes the man-of-the-match methods invent figures.
	/// </summary>
	public BattingStats chasingStats;
	public BowlingStats defendingStats;

	// Match Settings
	public bool allowTies;
	public bool pointsCount;

    // The two teams competing in this match
	public TournamentTeam chasing;
	public TournamentTeam defending;

	//  for SaveLoad when the match is completed, complete matches are not cleared when a new round starts,
	// but we are stopped from replaying completed fixtures
	public bool isMatchComplete ;
    public bool isMatchStarted ;

    // However, we want the fixture list to appear as though we have played
    // all complete matches, so incomplete matches must be handled alongside
    // complete matches, and on the new results screen of a match, we do
    // have to switch between which one to look at for win info.

    public string outcomeStr;

	// The list of accumulated XP for the match from a menu perspective

	public List<XPAccumulate> accumulatedXP;

	// The overall match number, but separated into group/match
	public int gi;
	public int mi;

    public int currentInning;

	/// <summary>
	/// GetInning always reads the last entry, so the list must not be empty when it or any outcome
	/// or condition method runs.
	/// </summary>
	public List<Inning> innings = new List<Inning>();
	public float dayStartTime = 1000.0f;
	public float dayLength = 700.0f;
	public float oversPerDay = 50.0f;

	// Win conditions
	public enum WinCondition { ChaseTarget, LastBalls, BeatOtherTeamScore}
	public Match.WinCondition winCondition = Match.WinCondition.BeatOtherTeamScore;
    /// <summary>
    /// Checked by ConditionCheck; SetupFirstInning adds the chase-target condition here.
    /// </summary>
    public ConditionSet winConditions = new ConditionSet();
	public ConditionSet loseConditions = new ConditionSet(); // All the ways to lose and the conditions that make them
	public float timeOfDay;

	public enum MatchType { LimitedOvers, TestMatch }
	public Match.MatchType type;

	public int ballType;

	// This determines if out match settings are changeable, to prevent odd things
	// happening in the middle of an ongoing match, e.g. pitch type or match duration
	public bool setDifficultyUnchangeable;
	public bool oversUnchangeable;

	/// <summary>
	/// Non-public cache filled by GetManOfMatchPerformance; XmlSerializer writes only public
	/// members, so after a reload it is rebuilt and any random fallback is drawn again.
	/// </summary>
	string MOMStats;
	/// <summary>
	/// Non-public cache for GetManOfMatch, rebuilt after a reload for the same reason as MOMStats.
	/// </summary>
	Cricketer MOM;

	// Default Required Constructor for XML Serialisation, to allow loading and saving of the file
	public Match()
	{
		
	}
	
	// Main Constructor

	public Match (string tName, TournamentTeam _chasing, TournamentTeam _defending, int _overs, int _gi, int _mi, bool _allowTies = true, bool _pointsCount = true, float _difficultyMultiplier = 1.0f, bool _ovrChangeable = true )
	{
		tournamentName = tName;
		chasing = _chasing;
		defending = _defending;
		overs = _overs;

		gi = _gi;
		mi = _mi;

		allowTies = _allowTies;
		pointsCount = _pointsCount;
		difficultyMultiplier = _difficultyMultiplier;

		// accumulatedXP is not created here, so it must be assigned before CompleteMatchOutcome or
		// the outcome methods add to it.
		innings = new List<Inning>();
	}
    
    public Inning GetInning()
    {
        // Throws when no inning has been added yet.
        return innings[innings.Count-1];
    }

	public void SetupFirstInning (int inningScore, int wickets)
	{
        // The chasers need one run more than the first innings; a first-innings score of 200 gives
        // a target of 201, and 200 is the tie score used later.
        chaseTarget = inningScore + 1;
        chaseTargetWickets = wickets;
        RandomizeFirstInningsLength();
		innings = new List<Inning>();
		// Replaces any earlier innings so the match always has exactly one inning to play.
		innings.Add(new Inning(defending.team, chasing.team));

		// These are preset conditions that are not in the file format, but come from legacy code,
		// e.g. you always lose when you lost all 10 wickets, you win when you score the target
		winConditions.Add(new Condition(Condition.ConditionType.ChaseTarget, chaseTarget, chaseTargetWickets));
		// The conditions are appended to the existing sets, so calling this twice leaves duplicate
		// entries in each set.
		loseConditions.Add(new Condition(Condition.ConditionType.WicketsLost, 10, 0));
		
	}

	public void RandomizeFirstInningsLength()
	{
        // Bowled out sides use between 85% and 100% of their overs
        if (chaseTargetWickets < 10)
        {
            chaseTargetBalls = overs * 6;
        }
        else
        {
            // The factor runs from 0.85 to 1.0 of the overs; for 50 overs and Random.value 0.4 it
            // is 0.91 × 50 × 6 = 273 balls after truncation.
            chaseTargetBalls = (int)(( (0.85f + Random.value * 0.15f) * overs) * 6);
        }
	}

	public void AutoplayMatch()
	{
		// Draws a first-innings score of 4 to 13 runs per over; for 20 overs that is 80 to 260
		// runs.
		chaseTarget = (int) ((4.0f + Random.value*9.0f) *overs);
		chaseTargetWickets = (int)(Random.value*10.0f);
        RandomizeFirstInningsLength();

		float[] battingSkills = new float[2];
		battingSkills[0] = chasing.team.CalculateBattingSkill();
		battingSkills[1] = defending.team.CalculateBattingSkill();

		Debug.LogWarning("Batting Skills for " + ToString() + " = " + battingSkills[0] + " vs " + battingSkills[1]);

		float rand = Random.value;
		// Each 50 points of batting-skill difference moves the chasers' chance by 1.0; skills of
		// 60 and 45 give 0.3, so the chasers win when rand < 0.8.
		float teamAdvantage = (battingSkills[0] - battingSkills[1]) / 50.0f;

		// The clamp keeps the chasers' chance between 2% and 98%, so neither side is ever certain
		// to win.
		if (rand < (0.5f + Mathf.Clamp(teamAdvantage, -0.48f, 0.48f)) )
		{
			outcome = MatchOutcome.Chasing;
			winBy = (int) (1.0f + Random.value * 9.0f);
			Debug.LogWarning("AUTOPLAY CHASE! " + ToString() + " chance of chaser win = " + teamAdvantage);
		}
		else if (rand < 0.99f || !allowTies)
		{
			outcome = MatchOutcome.Defending;
			// Runs margin from 1 up to about half the target; with a target of 200 it stays within
			// 1 to 101.
			winBy = (int) (1.0f + Random.value * chaseTarget * 0.5f);
			Debug.LogWarning("AUTOPLAY DEFEND! " + ToString() + " chance of chaser win = " + teamAdvantage);
		}
		else
		{
			outcome = MatchOutcome.Tie;
			winBy = 0;
			Debug.LogWarning("AUTOPLAY TIE! " + ToString());
		}
		FinishMatch();
	}

	// Used to both set the outcome we want, and assign XP accordingly afterwards!
    // This is now used in both the old method and the new method, the new method calls with 
    // both the won and lost match functions
	public void CompleteMatchOutcome(int matchUniqueId, bool lostMatch, bool wonMatch, bool useOldSystem)
	{
		// The difficulty factor scales the run XP; CWC2015_qualification keeps 1.0.
		float modifier = 1.0f;
		switch (difficulty)
		{
			case DifficultyMode.Amateur: modifier = 1.0f; break;
			case DifficultyMode.Professional: modifier = 1.25f; break;
			case DifficultyMode.Legend: modifier = 1.4f; break;
		}



		//XP per run scored
		int score = GetInning().chasingStats.CalculateTotalScore();
		// A Legend chase of 180 runs gives 252 XP, and the last argument gives 25, a tenth of
		// that.
		accumulatedXP.Add(new XPAccumulate( (int)(modifier * score), "Scored runs", matchUniqueId, (int) ((modifier * score) / 10)));

        // useOldSystem decides the outcome from the score and the inning's stats alone and ignores
        // the wonMatch and lostMatch flags.
        if (useOldSystem)
        {
            // The innings counts as finished one ball before the full allocation (overs * 6 - 1).
            // Below the tie score (chaseTarget - 1) it is a loss, with or without ties.
            if ((GetInning().chasingStats.wicketsFallen >= 10 || GetInning().chasingStats.ballsBowled >= overs * 6 - 1)
                && score < chaseTarget - 1)
            {
                // Bowled out
                // We lost
                outcome = MatchOutcome.Defending;
                // With a target of 201 and a score of 190, the margin is 200 − 190 = 10 runs.
                winBy = (chaseTarget - 1) - score;
            }
            else if (score >= chaseTarget)
            {
                // We won

                outcome = MatchOutcome.Chasing;
                // Recorded as wickets in hand; 3 wickets fallen means a win by 7 wickets.
                winBy = 10 - GetInning().chasingStats.wicketsFallen;

                int winScore = 50;
                switch (difficulty)
                {
                    case DifficultyMode.Amateur: winScore = 25; break;
                    case DifficultyMode.Professional: winScore = 50; break;
                    case DifficultyMode.Legend: winScore = 75; break;
                }


                accumulatedXP.Add(new XPAccumulate(winScore, "Won match", matchUniqueId, winScore / 10));

                // No wicket fallen earns a second award of the same XP, with 0 as its last
                // argument.
                if (GetInning().chasingStats.wicketsFallen < 1)
                {
                    accumulatedXP.Add(new XPAccumulate(winScore, "Won by 10 wickets", matchUniqueId, 0));
                }
            }
            else
            {
                // We tied
                outcome = MatchOutcome.Tie;
                winBy = 0;

                int tieScore = 25;
                switch (difficulty)
                {
                    case DifficultyMode.Amateur: tieScore = 12; break;
                    case DifficultyMode.Professional: tieScore = 25; break;
                    case DifficultyMode.Legend: tieScore = 40; break;
                }


                accumulatedXP.Add(new XPAccumulate(tieScore, "Tied match", matchUniqueId, tieScore / 10));
            }
        }
        else
        {
            // An explicit win flag takes priority; otherwise, with ties off, a level score of
            // chaseTarget − 1 already counts as a win.
            if (wonMatch || (allowTies ? score >= chaseTarget : score >= chaseTarget - 1))
            {
                MatchOutcomeWin(matchUniqueId);
            }
            else if (lostMatch || (allowTies ? score < chaseTarget - 1 : true))
            {
                MatchOutcomeLose(chaseTarget - 1 - score);
            }
            else
            {
                // Reached only with ties on, neither flag set and a score exactly chaseTarget − 1.
                MatchOutcomeTie(matchUniqueId);
            }
        }

        // Keeps the final inning's stats on the match itself, where GetManOfMatch and
        // GetManOfMatchPerformance look for them.
        chasingStats = GetInning().chasingStats;
        defendingStats = GetInning().defendingStats;
	}

    /// <summary>
    /// Sets the outcome and margin and awards XP; it does not update team records, which
    /// FinishMatch does.
    /// </summary>
    public void MatchOutcomeWin(int matchUniqueId)
    {
        outcome = MatchOutcome.Chasing;
        winBy = 10 - GetInning().chasingStats.wicketsFallen;

        int winScore = 50;

        switch (difficulty)
        {
            case DifficultyMode.Amateur: winScore = 25; break;
            case DifficultyMode.Professional: winScore = 50; break;
            case DifficultyMode.Legend: winScore = 75; break;
        }

        accumulatedXP.Add(new XPAccumulate(winScore, "Won match", matchUniqueId, winScore/10));
        
        if (GetInning().chasingStats.wicketsFallen < 1)
        {
            accumulatedXP.Add(new XPAccumulate(winScore, "Won by 10 wickets", matchUniqueId, 0));
        }
    }

    /// <summary>
    /// margin is the runs short of the first-innings total as the caller computes it; no XP is
    /// added for a loss.
    /// </summary>
    public void MatchOutcomeLose(int margin)
    {
        outcome = MatchOutcome.Defending;
        winBy = margin;
    }

    public void MatchOutcomeTie(int matchUniqueId)
    {
        // We tied
        outcome = MatchOutcome.Tie;
        winBy = 0;

        int tieScore = 25;

        switch (difficulty)
        {
            case DifficultyMode.Amateur: tieScore = 12; break;
            case DifficultyMode.Professional: tieScore = 25; break;
            case DifficultyMode.Legend: tieScore = 40; break;
        }

        accumulatedXP.Add(new XPAccumulate(tieScore, "Tied match", matchUniqueId, tieScore/10));
    }

	public void FinishMatch()
	{
		// Set before the save, and before the log line, so ToString already prints the result
		// wording.
		isMatchComplete = true;

		// Scorecard settings
		switch (outcome)
		{
		case MatchOutcome.Chasing:
			// pointsCount is passed to both teams so a fixture that does not count for points
			// still records the result the same way on each side.
			chasing.Win(pointsCount);
			defending.Lose(pointsCount);
			break;
			
		case MatchOutcome.Defending:
			defending.Win(pointsCount);
			chasing.Lose(pointsCount);
			break;
			
		case MatchOutcome.Tie:
			chasing.Tie(pointsCount);
			defending.Tie(pointsCount);
			break;
		}

		Debug.LogWarning("Match Finished! " + ToString());
		// Saves straight away so a completed fixture cannot be replayed after a reload.
		SaveLoad.Save();
	}

	public TournamentTeam GetWinner()
	{
		switch (outcome)
		{
		case MatchOutcome.Chasing: return chasing;
		case MatchOutcome.Defending: return defending;
		}
		// A tie falls through to here, so the chasing team is reported as the winner and GetLoser
		// reports the defending team.
		return chasing;
	}
	
	public TournamentTeam GetLoser()
	{
		switch (outcome)
		{
		case MatchOutcome.Chasing: return defending;
		case MatchOutcome.Defending: return chasing;
		}
		return defending;
	}
    
    public bool ConditionCheck(ConditionSet set)
    {
        // A missing set or missing condition list counts as not met.
        if (set == null) { return false; }
        int metConditions = 0;

        if (set.Get() == null) { return false; }

        foreach (Condition condition in set.Get())
        {
            switch (condition.type)
            {
                case Condition.ConditionType.ChaseTarget:
                case Condition.ConditionType.BeatOtherTeamScore:
                    if (GetInning().chasingStats.CalculateTotalScore() >= condition.value)
                    {
                        Debug.Log("Condition met: " + condition.type.ToString() + " " + GetInning().chasingStats.CalculateTotalScore() + " vs target " + condition.value);
                        metConditions++;
                    }
                    break;

                case Condition.ConditionType.BatterOut:
                    // Assumes notOut holds at least two batter indices; the condition is met when
                    // the cricketer with id condition.value is neither of the two not-out batters.
                    int firstNotOutId = GetInning().chasingStats.batters[GetInning().chasingStats.notOut[0]].GetCricketer().id;
                    int secondNotOutId = GetInning().chasingStats.batters[GetInning().chasingStats.notOut[1]].GetCricketer().id;
                    if (firstNotOutId != condition.value && secondNotOutId != condition.value)
                    {
                        Debug.Log("Condition met: " + condition.type.ToString());
                        metConditions++;
                    }
                    break;

                case Condition.ConditionType.BowlerWickets:
                    // secondaryValue holds the bowler's id, and the bowler must take strictly more
                    // wickets than value.
                    if (GetInning().defendingStats.GetBowlerFromID(condition.secondaryValue).wickets > condition.value)
                    {
                        Debug.Log("Condition met: " + condition.type.ToString());
                        metConditions++;
                    }
                    break;

                case Condition.ConditionType.LastBalls:
                    if (GetInning().GetBallsBowled() >= condition.value)
                    {
                        Debug.Log("Condition met: " + condition.type.ToString());
                        metConditions++;
                    }
                    break;

                case Condition.ConditionType.OversUp:
                    // value is in overs here; 20 overs is met at 120 balls.
                    if (GetInning().GetBallsBowled() >= condition.value * 6)
                    {
                        Debug.Log("Condition met: " + condition.type.ToString());
                        metConditions++;
                    }
                    break;

                case Condition.ConditionType.WicketsLost:
                    if (GetInning().chasingStats.wicketsFallen >= condition.value)
                    {
                        Debug.Log("Condition met: " + condition.type.ToString());
                        metConditions++;
                    }
                    break;
            }
        }

        if (set.NeedToCompleteAll)
        {
            // With an empty list this returns true, while the any-one rule below returns false for
            // an empty list.
            return metConditions >= set.Get().Count;
        }
        return metConditions > 0;
    }


	public override string ToString ()
	{
		// Substring(0,3) throws if a team's string is shorter than three characters; a completed
		// chase reads like "Alp defeated Bra by 4 wkts".
		return chasing.ToString().Substring(0,3) + ToStringPre() + defending.ToString().Substring(0,3) + ToStringPost();
	}
	
	public string ToStringPre()
	{
		string pre = " vs ";

		if (isMatchComplete)
		{
			switch (outcome)
			{
			    case MatchOutcome.Chasing: pre = " defeated "; break;
			    case MatchOutcome.Defending: pre = " lost to ";break;
			    case MatchOutcome.Tie: pre = " tied with "; break;
			}
		}

		return pre;
	}
	
	public string ToStringPost()
	{
		// Ties and unfinished matches get no suffix.
		string post = string.Empty;
		if (isMatchComplete)
		{
			switch (outcome)
			{
			    case MatchOutcome.Chasing: 
				    post = " by " + winBy + " wkts"; break;
			    case MatchOutcome.Defending: 
				    post = " by " + winBy + " runs"; break;
			}
		}
		
		return post;
	}

	public string ToStringOutcome()
	{
		// The result is also stored in the public outcomeStr field, so it is written out with the
		// match.
		outcomeStr = string.Empty;
		
		if (isMatchComplete)
		{
			switch (outcome)
			{
			    
			    case MatchOutcome.Chasing: 
				    outcomeStr = "beat";
				    break;
				    
			    case MatchOutcome.Defending: 
				    outcomeStr = "lost";
				    break;
				    
			    case MatchOutcome.Tie: 
				    outcomeStr = "tied";
				    break;
			}
		}
		
		return outcomeStr;
	}


	public Cricketer GetManOfMatch()
	{
		if (MOM != null) { return MOM; }

		// A defending win takes the best bowler of the defending side; a chasing win and a tie
		// both take the best batter of the chasing side.
		if (outcome == Match.MatchOutcome.Defending)
		{
			if (defendingStats != null)
			{
				Debug.Log(defending.team.name + " won, so we pick a bowler from there");
				Debug.Log("ACTUAL MoM: " + defendingStats.GetBestBowler().GetCricketer().PrefName());
				MOM = defendingStats.GetBestBowler().GetCricketer();
			}
			else
			{
				// Without stats, as after AutoplayMatch, a random member of the team is chosen.
				Cricketer fakeMOM = defending.team.cricketers[Random.Range(0, defending.team.cricketers.Count)];
				Debug.Log("FAKE MOMO: " + fakeMOM.PrefName());
				MOM = fakeMOM;
			}
		}
		else
		{
			Debug.Log(chasing.team.name + " won, so we pick a batter from there");
			if (chasingStats != null)
			{
				Debug.Log("ACTUAL MoM: " + chasingStats.GetBestBatter().GetCricketer().PrefName());
				MOM = chasingStats.GetBestBatter().GetCricketer();
			}
			else
			{
				Cricketer fakeMOM = chasing.team.cricketers[Random.Range(0, chasing.team.cricketers.Count)];
				Debug.Log("FAKE MOMO: " + fakeMOM.PrefName());
				MOM = fakeMOM;
			}
		}

		return MOM;
	}


	public string GetManOfMatchPerformance()
	{
		if (MOMStats != null) { return MOMStats; }

		if (outcome == Match.MatchOutcome.Defending)
		{
			if (defendingStats != null)
			{
				MOMStats = defendingStats.GetBestBowler().PrintStats();
			}
			else
			{
				// Fallback bowling figures: 3 to 6 wickets, because the integer Random.Range
				// excludes its upper bound, and runs at 35% of the target; a target of 241 gives
				// something like "4/84".
				MOMStats = Random.Range(3, 7) + "/" +  (int) (chaseTarget*0.35f);
			}
		}
		else
		{
			if (chasingStats != null)
			{
				MOMStats = chasingStats.GetBestBatter().PrintStats();
			}
			else
			{
				// Fallback batting figures: runs between 40% and 80% of the target, and balls at
				// 35% of chaseTargetBalls, so 300 balls shows 105.
				MOMStats = (int) Random.Range(chaseTarget*0.4f, chaseTarget*0.8f) + " ( " + (int) (chaseTargetBalls*0.35f) + ")";
			}
		}

		return MOMStats;
	}
}
