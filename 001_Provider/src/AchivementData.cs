/*
 * Keeps the player's achievement progress as serializable flags, team-id lists and AchievementInfo
 * entries, each holding a completion fraction from 0 to 1. Construction creates empty lists and
 * calls LoadNewAchievementFormat. That method turns each flag or counter into an entry through
 * AddNew, then pushes every entry to Google Play Games through RetryAchievements. Later progress
 * goes through SetAchievement, which only ever raises a stored completion. The loader reads
 * PlayerData.statistics and PlayerData.trophies, so that static state must exist whenever the
 * class is constructed or reloaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class AchivementData {

	public bool hasWonCWC = false;
	public bool hasCenturion = false;
	public bool hasWonWithoutLosingWicket = false;
	public bool hasWonCWCUnbeaten = false;
	public bool hasStarCenturion = false;
	public bool hasFinishedCWCMatch = false;
	public bool hasStartedAMatch = false;
	public bool hasFifty = false;
	public bool hasLostCWC = false;
	public bool hasBoughtTeamCWC = false;
	public bool hasCrackedScreen = false;
	public bool hasWonCWCFinalLegendary = false;
	public bool hasWonAUSENGINDTriangular = false;
	public bool hasWonAUSENGINDTriangularFinalLegendary = false;
	public bool hasGotOutFor49or99 = false;
	public bool hasWonNPL = false;
	public bool hasWonNPLMumbaiLegend = false;
	public bool hasWonAsiaCup = false;
	public bool hasWonAsiaCupAfgLegend = false;
	public bool hasAshes3Stars = false;
	public bool hasWonWorldT2 = false;
	public bool won5Trophies = false;
	public bool hasWonAussieBash = false;
	
	public bool hasWonSubcontinent = false;
	public bool hasGotAllStarsSubcontinent = false;
	public bool hasWonIPL2016 = false;
	
	//2016 achievments
    public bool hasWonWBash = false;

    //put new achivements here

    public List<int> teamsUsedInCWC = new List<int>();
	/// <summary>
	/// Both lists feed ratios in LoadNewAchievementFormat through their Count divided by 14, so
	/// every element counts, repeats included.
	/// </summary>
	public List<int> teamsWonCWCWith = new List<int>();
    /// <summary>
    /// Entries are matched by GPGID: AddNew never adds a second entry for an id, and SetAchievement
    /// updates the entry Find returns.
    /// </summary>
    public List<AchievementInfo> achievements;

    public AchivementData()
	{
		// The lists must exist before the loader runs, because it reads teamsUsedInCWC.Count and
		// calls Find on achievements.
		teamsUsedInCWC = new List<int>();
		teamsWonCWCWith = new List<int>();
        achievements = new List<AchievementInfo>();

        LoadNewAchievementFormat();
    }

    /// <summary>
    /// Can run on an object that already has entries. AddNew keeps the existing entry for each
    /// GPGID, so a stored completion is not replaced by the value computed here. Only achievements
    /// missing from the list are added, with a completion derived from the current flags.
    /// </summary>
    public void LoadNewAchievementFormat()
    {
        // Guards against a null list, which AddNew would otherwise reach through Find.
        if (achievements == null)
        {
            achievements = new List<AchievementInfo>();
        }

        // Each boolean flag maps to a completion of 1 or 0.
        AddNew(new AchievementInfo(GPGStr.ach_Centurion, "Centurion", "Score a century with a batter", hasCenturion ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_WorldChampions, "World Champions", "Win the World Championship", hasWonCWC ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_hasWonWithoutLosingWicket, "Credit to the Openers", "Chase down the target without losing a wicket", hasWonWithoutLosingWicket ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_UnbeatableWorldChampions, "Unbeatable World Champions", "Win the World Championship without losing a single match", hasWonCWCUnbeaten ? 1 : 0));
        // Completion is the fraction of 14 nations, e.g. 7 teams gives 0.5; unlike Runmaker this
        // ratio is not clamped.
        AddNew(new AchievementInfo(GPGStr.ach_Globetrotter, "Globetrotter", "Play a World Championship match with all 14 nations", teamsUsedInCWC.Count / 14.0));
        AddNew(new AchievementInfo(GPGStr.ach_StarCenturion, "Star-powered Century", "Score a century with a star batter (overall > 90)", hasStarCenturion ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_ChampionOfChampions, "Champion of Champions", "Win the World Championship with all 14 nations", teamsWonCWCWith.Count / 14.0));
        AddNew(new AchievementInfo(GPGStr.ach_hasFinishedCWCMatch, "On the World Stage", "Finish your first World Championship match", hasFinishedCWCMatch ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_hasLostCWC, "A Worthy Performance", "Completed a World Championship run unsuccesfully", hasLostCWC ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_hasBoughtTeamCWC, "Big Money Spender", "Buy a Premium team for the World Championship", hasBoughtTeamCWC ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_hasCrackedScreen, "Cracked the Screen", "Hit the side-screens with a massive six", hasCrackedScreen ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_hasWonCWCFinalLegendary, "Legen... wait for it...", "Win the World Championship Final on Legend difficulty", hasWonCWCFinalLegendary ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_Fifty, "Halfway Milestone", "Score a Fifty with a batter", hasFifty ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_hasWonAUSENGINDTriangular, "Triangular Champion", "Win the Australia-England-India ODI Tri-Series", hasWonAUSENGINDTriangular ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_hasWonAUSENGINDTriangularFinalLegendary, "Triangular Dominance", "Win the Australia-England-India ODI Tri-Series Final on Legend difficulty", hasWonAUSENGINDTriangularFinalLegendary ? 1 : 0));
        // Clamped so runs past the target stay at 1, e.g. 2,500 runs gives 0.25 and 12,000 gives
        // 1. This line dereferences PlayerData.statistics.
        AddNew(new AchievementInfo(GPGStr.ach_Runmaker, "Runmaker", "Score 10,000 runs", Mathf.Clamp(PlayerData.statistics.overallRuns / 10000.0f, 0, 1)));
        AddNew(new AchievementInfo(GPGStr.ach_hasGotOutFor49or99, "So close...", "Get out on 49* or 99*", hasGotOutFor49or99 ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_NPLWin, "Champions of India", "Win the NPL", hasWonNPL ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_NPLWinMumbaiLegend, "Real-World NPL 2015 Champions", "Win NPL 2015 with Mumbai, on Legend difficulty", hasWonNPLMumbaiLegend ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_AsiaCupWin, "Champions of Asia", "Win the Asia Cup", hasWonAsiaCup ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_AsiaCupWinAfgLegend, "Asian Underdogs", "Win the Asia Cup Final with Afghanistan, on Legend difficulty", hasWonAsiaCupAfgLegend ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_Ashes3Stars, "Check All The Boxes", "Earn all 3 stars in an Ashes Scenario", hasAshes3Stars ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_WorldT2Win, "World T2 Champion", "Win the World T2 Championship", hasWonWorldT2 ? 1 : 0));
        // A null trophy list counts as zero trophies.
        int trophies = 0;
        if (PlayerData.trophies != null)
        {
            trophies = PlayerData.trophies.Count;
        }
        // Mathf.Min caps the ratio at 1, e.g. 3 trophies give 0.6 and 7 give 1.
        AddNew(new AchievementInfo(GPGStr.ach_5Trophies, "Trophy Collector", "Win 5 trophies across all game modes", Mathf.Min(1, trophies / 5f)));
        AddNew(new AchievementInfo(GPGStr.ach_AussieBash, "Aussie Pride", "Win the Aussie Bash competition", hasWonAussieBash ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_Subcontinent, "Subcontinent XI Champions", "Dominate the world by winning all matches in the Subcontinent vs World mode.", hasWonSubcontinent ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_SubcontinentStars, "Subcontinent XI Perfect Score", "Get 3 stars for every challenge in Subcontinent XI vs World mode.", hasGotAllStarsSubcontinent?1:0));
        AddNew(new AchievementInfo(GPGStr.ach_IPL2016, "NPL 2016 Champion", "Win the NPL 2016 Championship.", hasWonIPL2016 ? 1 : 0));
        AddNew(new AchievementInfo(GPGStr.ach_WBash, "W Bash Champion", "Win the 2016 W Bash Tournament", hasWonWBash ? 1 : 0));

        // Runs after all the AddNew calls, so newly added entries are reported in the same pass as
        // older ones.
        RetryAchievements();        //makes changes from this code do server side
    }

    /// <summary>
    /// Adds the entry only if no entry with the same GPGID exists; a duplicate is dropped along
    /// with its completion.
    /// </summary>
    public void AddNew(AchievementInfo a)
    {
        var ainfo = achievements.Find(r => r.GPGID == a.GPGID);
        if (ainfo == null)
        {
            achievements.Add(a);
        }
    }

    /// <summary>
    /// Unknown ids are ignored. The value is cast to float, clamped to 0..1, and replaces the
    /// stored completion only when larger. For example, stored 0.6 with 1.5 becomes 1, while 0.4
    /// leaves 0.6. Nothing is reported to the server here.
    /// </summary>
    public void SetAchievement(string achievement, double completion)
    {
        var ainfo = achievements.Find(r => r.GPGID == achievement);
        if (ainfo != null)
        {
            double c = Mathf.Clamp((float)completion, 0, 1);
            if (ainfo.completion < c)
            {
                ainfo.completion = c;
            }
        }
    }

    /// <summary>
    /// Reports every entry's completion with a callback that ignores the result, so an entry is
    /// only sent again when this method runs again. When the player is not signed in, nothing is
    /// sent.
    /// </summary>
    public void RetryAchievements()
    {
        foreach (var a in achievements)
        {
            // Play Games takes a percentage; the stored completion (0 to 1) stays as it is.
            if (PlayerData.signedInToGoogle)
                Social.ReportProgress(a.GPGID, a.completion * 100, (bool success) => { });
        }
    }

    /// <summary>
    /// Builds one line per entry, each starting with a newline, e.g. a 0.5 entry named Centurion
    /// gives "\nCenturion (50 %)". A null or empty list gives an empty string.
    /// </summary>
    public string ToString()
    {
        string result = string.Empty;

        if (achievements != null)
            foreach (var a in achievements)
            {
                result += "\n" + a.achievementName + " (" + a.completion*100 + " %)";
            }

        return result;
    }
}
