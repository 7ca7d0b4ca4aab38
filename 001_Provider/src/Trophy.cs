using UnityEngine;

[System.Serializable]
public class Trophy
{
    public int tournamentID;
    public int teamID;
    public long dateWon;

    /// <summary>
    /// Stores the tournament, the winning team and the date won.
    /// </summary>
    public Trophy(int tourn, int team, long date)
    {
        tournamentID = tourn;
        teamID = team;
        dateWon = date;

    }
}
