/*
 * Holds achievement and leaderboard identifiers as public static string fields, so other code can
 * use a field name instead of repeating the literal ID. The values are plain text keys; nothing in
 * this class checks or uses them.
 */
using UnityEngine;

public class GPGStr {

	/// <summary>
	/// Fields from here to ach_WBash are achievement IDs; the fields after the LEADERBOARDS heading
	/// are leaderboard IDs. Each field is static but not readonly, so any code can reassign it
	/// while the game runs.
	/// </summary>
	public static string ach_WorldChampions = "ACHIEVEMENT_ID_WORLD_CHAMPIONS"; 
	public static string ach_Centurion = "ACHIEVEMENT_ID_CENTURION"; 
	public static string ach_hasWonWithoutLosingWicket = "ACHIEVEMENT_ID_WON_WITHOUT_LOSING_WICKET"; 
	public static string ach_UnbeatableWorldChampions = "ACHIEVEMENT_ID_UNBEATABLE_WORLD_CHAMPIONS"; 
	public static string ach_Globetrotter = "ACHIEVEMENT_ID_GLOBETROTTER"; 
	public static string ach_StarCenturion = "ACHIEVEMENT_ID_STAR_CENTURION"; 
	public static string ach_ChampionOfChampions = "ACHIEVEMENT_ID_CHAMPION_OF_CHAMPIONS" ;
	public static string ach_hasFinishedCWCMatch = "ACHIEVEMENT_ID_FINISHED_CWC_MATCH" ;
	
	public static string ach_hasLostCWC = "ACHIEVEMENT_ID_LOST_CWC" ; 
	public static string ach_hasBoughtTeamCWC = "ACHIEVEMENT_ID_BOUGHT_TEAM_CWC" ; 
	public static string ach_hasCrackedScreen = "ACHIEVEMENT_ID_CRACKED_SCREEN" ; 
	public static string ach_hasWonCWCFinalLegendary = "ACHIEVEMENT_ID_WON_CWC_FINAL_LEGENDARY" ; 
	public static string ach_Fifty = "ACHIEVEMENT_ID_FIFTY" ; 
	public static string ach_hasWonAUSENGINDTriangular = "ACHIEVEMENT_ID_WON_TRIANGULAR" ;
	public static string ach_hasWonAUSENGINDTriangularFinalLegendary = "ACHIEVEMENT_ID_WON_TRIANGULAR_FINAL_LEGENDARY" ;
	public static string ach_Runmaker = "ACHIEVEMENT_ID_RUNMAKER" ; 
	public static string ach_hasGotOutFor49or99 = "ACHIEVEMENT_ID_OUT_FOR_49_OR_99" ; 
	public static string ach_NPLWin = "ACHIEVEMENT_ID_NPL_WIN" ; 
	public static string ach_NPLWinMumbaiLegend = "ACHIEVEMENT_ID_NPL_WIN_MUMBAI_LEGEND" ; 
	public static string ach_AsiaCupWin = "ACHIEVEMENT_ID_ASIA_CUP_WIN" ; 
	public static string ach_AsiaCupWinAfgLegend = "ACHIEVEMENT_ID_ASIA_CUP_WIN_AFG_LEGEND" ;
	public static string ach_WorldT2Win = "ACHIEVEMENT_ID_WORLD_T20_WIN" ;
	public static string ach_Ashes3Stars = "ACHIEVEMENT_ID_ASHES_3_STARS" ;
	public static string ach_5Trophies = "ACHIEVEMENT_ID_5_TROPHIES" ;
	public static string ach_AussieBash = "ACHIEVEMENT_ID_AUSSIE_BASH" ;
	public static string ach_Subcontinent = "ACHIEVEMENT_ID_SUBCONTINENT" ;
	public static string ach_SubcontinentStars = "ACHIEVEMENT_ID_SUBCONTINENT_STARS" ; 
	public static string ach_IPL2016 = "ACHIEVEMENT_ID_IPL_2016" ;
	public static string ach_WBash = "ACHIEVEMENT_ID_W_BASH" ;

	// LEADERBOARDS
	public static string leaderboard_CWC_Average = "LEADERBOARD_ID_CWC_AVERAGE" ; 
	public static string leaderboard_CWC_HighestBatterScore = "LEADERBOARD_ID_CWC_HIGHEST_BATTER_SCORE" ; 
	public static string leaderboard_CWC_XP = "LEADERBOARD_ID_CWC_XP" ; 
	public static string leaderboard_Runs = "LEADERBOARD_ID_RUNS" ; 
	public static string leaderboard_Matches = "LEADERBOARD_ID_MATCHES" ;
	public static string leaderboard_WorldT20Batters = "LEADERBOARD_ID_WORLD_T20_BATTERS" ;
	public static string leaderboard_IPL2016Batters = "LEADERBOARD_ID_IPL_2016_BATTERS" ;
}
