/*
 * Serializable record of career batting figures and two sets of event-specific best scores.
 * ToString turns the non-zero figures into a multi-line summary and resolves stored cricketer ids
 * to names through DownloadTeamsData.MakeCricketer.
 */
using UnityEngine;
using System;

[Serializable]
public class PlayerStats
{
    public int overallRuns = 0;
    public int overallWickets = 0;
    public int overallSixes = 0;
    public int overallFours = 0;
    public int centuries = 0;
    public int fifties = 0;
    public int ducks = 0; // dismissed on 0
    public int highestScore = 0;
    /// <summary>
    /// Cricketer id paired with highestScore; ToString treats 0 as no record.
    /// </summary>
    public int highestScoreCricketer;
    public int highestScoreBalls;
    public int biggestBoundaryStreak = 0;
    public int biggestBoundaryStreakCricketer;
    public int fastestFifty;
    public int fastestFiftyCricketer;
    public int fastestCentury;
    public int fastestCenturyCricketer;

    /// <summary>
    /// Printed with format N2, two decimal places: 37.456 becomes 37.46, with group separators
    /// following the current culture.
    /// </summary>
    public float overallBattingAverage = 0;

    public int matchesComplete = 0;

    /* Achievements */
    public int highestScore_WorldT202016 = 0;
    public int highestScoreCricketer_WorldT202016 = 0;
    public int highestScoreBalls_WorldT202016 = 0;
    public int highestScoreTeam_WorldT202016 = 0;

    public int highestScore_IPL2016 = 0;
    public int highestScoreCricketer_IPL2016 = 0;
    public int highestScoreBalls_IPL2016 = 0;
    public int highestScoreTeam_IPL2016 = 0;

    public string ToString()
    {
        string returnString = string.Empty;
        // Each block appears only when its figure is above zero, so a fresh record returns an
        // empty string.
        if (overallRuns > 0)
            returnString += "Runs scored: " + overallRuns + "\n" + 
                "Wickets lost: " + overallWickets + "\n";
        if (overallBattingAverage > 0)
            returnString += "Batting Average: " + overallBattingAverage.ToString("N2") + "\n";

        if (overallSixes > 0 || overallFours > 0)
            returnString += "Sixes: " + overallSixes + "\n" + 
                "Fours: " + overallFours + "\n";

        if (biggestBoundaryStreak > 0)
            returnString += "Longest boundary streak: " + biggestBoundaryStreak + " (" + DownloadTeamsData.MakeCricketer(biggestBoundaryStreakCricketer).PrefName() + ")\n";

        // The centuries and fifties lines depend on the id of the fastest scorer, not on the
        // counts, so a count with no recorded id is not shown.
        if (fastestCenturyCricketer > 0)
            returnString += "Centuries: " + centuries + " with the fastest by " + DownloadTeamsData.MakeCricketer(fastestCenturyCricketer).PrefName() + " off " + fastestCentury + " balls\n";

        if (fastestFiftyCricketer > 0)
            returnString += "Half-centuries: " + fifties + " with the fastest by " + DownloadTeamsData.MakeCricketer(fastestFiftyCricketer).PrefName() + " off " + fastestFifty + " balls\n";

        // Example: a score of 87 off 60 balls prints the name, then 87 (60).
        if (highestScoreCricketer > 0)
            returnString += "Highest individual score: " + DownloadTeamsData.MakeCricketer(highestScoreCricketer).PrefName() + " " + highestScore + " (" + highestScoreBalls + ")\n";

        if (ducks > 0)
            returnString += "Ducks: " + ducks + "\n";

        return returnString;
    }
}
