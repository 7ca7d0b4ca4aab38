/*
 * Fills one leaderboard card for a batter from Google Play Games scores. Start asks
 * GooglePlayGamesFunctions to load the leaderboard. Once it loads, Start takes the entry at this
 * card's rank from the day's top list and hands its name and score to SetData. SetData decodes the
 * score metadata and calls SetValues, which builds a LeaderboardBatterStatObject. SetValues then
 * starts a coroutine that writes the names, score, strike rate and team logo after a short delay.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using System;

/// <summary>
/// Holds one leaderboard batter's decoded figures, keeping the cricketer's id rather than the
/// cricketer.
/// </summary>
public class LeaderboardBatterStatObject
{
    public string username;
    public int cricketerID;
    public int runs;
    public int balls;
    public int teamID;
    public int opponentID;
    public Match.DifficultyMode difficulty;

    public LeaderboardBatterStatObject(string username, Cricketer cricketer, int runs, int balls, int teamID, Match.DifficultyMode difficulty, int teamAgainst)
    {
        this.username = username;
        this.cricketerID = cricketer.id;
        this.runs = runs;
        this.balls = balls;
        this.teamID = teamID;
        this.difficulty = difficulty;
        this.opponentID = teamAgainst;
    }
}

public class UI_WorldT20BatterStats : MonoBehaviour
{
    public Text username;
    public Text firstname;
    public Text lastname;
    public Text score;
    public Text strikerate;
    public Image teamLogo;

    public GameObject batterObject;
    public TeamChooseDisplay teamChoose;
    public LeaderboardBatterStatObject thisGuyStats;
    public string leaderboardID = GPGStr.leaderboard_WorldT20Batters;
    /// <summary>
    /// Zero-based position in the top list that this card shows; the card stays unchanged if the
    /// list is shorter.
    /// </summary>
    public int rank;
    
    // Start is called before the first frame update
    void Start()
    {
        // Uses a TeamChooseDisplay on the same object when one is present; otherwise keeps the one
        // set in the Inspector.
        if (GetComponent<TeamChooseDisplay>())
        {
            teamChoose = GetComponent<TeamChooseDisplay>();
        }
        // Shows the score at this card's rank in today's top list.
        GooglePlayGamesFunctions.LoadWorldT20LeaderboardData(leaderboardID, () =>
        {
            System.Collections.Generic.List<GooglePlayGamesFunctions.ScoreWithUser> top;
            if (GooglePlayGamesFunctions.topPlayersToday.TryGetValue(leaderboardID, out top) && top.Count > rank)
                SetData(top[rank].profile.userName, top[rank].score);
        });
    }

    public void SetValues(string _username, Cricketer cricketer, int runs, int balls, int teamID, Match.DifficultyMode difficulty, int teamAgainst)
    {
        thisGuyStats = new LeaderboardBatterStatObject(_username, cricketer, runs, balls, teamID, difficulty, teamAgainst);
        Debug.Log("SetValues : " + _username);

        StartCoroutine(WaitThenApplyValues(thisGuyStats));
    }

    IEnumerator WaitThenApplyValues(LeaderboardBatterStatObject stats)
    {

        Debug.Log("WAit then apply values : " + stats.username);
        // Waits one frame and then 0.1 seconds before writing, and rebuilds the cricketer from its
        // id.
        yield return null;
        yield return new WaitForSeconds(0.1f);
        Debug.Log("WAit then apply values : " + stats.username);

            Cricketer c = DownloadTeamsData.MakeCricketer(stats.cricketerID);

            // Each text field is optional, and null ones are skipped.
            if (username != null)
            {
                username.text = stats.username;
            }

            if (firstname != null)
            {
                firstname.text = c.firstName;
            }

            if (lastname != null)
            {
                lastname.text = c.lastName;
            }

            if (score != null)
            {
                score.text = stats.runs + " (" + stats.balls + ")";
            }

            if (strikerate != null)
            {
                if (stats.balls > 0)
                {
                    // Runs per 100 balls to two decimals; for example, 45 runs off 30 balls shows
                    // S/R: 150.00. Zero balls leaves the text blank.
                    strikerate.text = "S/R: " + (((float)stats.runs / stats.balls) * 100f).ToString("0.00");
                }
                else
                {
                    strikerate.text = string.Empty;
                }
            }

            Team t = MasterList.GetTeam(stats.teamID);

            if (teamLogo != null && t != null)
            {
                teamLogo.sprite = t.logoSprite;
                // Color.white times 0.64 scales all four channels, so the logo is greyed and
                // partly transparent.
                teamLogo.color = Color.white * 0.64f;

                teamChoose.team = t;

                // The batter figure is shown only when a logo field exists and the team ID is
                // found.
                if (batterObject != null)
                {
                    batterObject.SetActive(true);
                }
            }

        yield return null;
    }

    /// <summary>
    /// Metadata is hyphen separated as Batter writes it: cricketerID-balls-teamID-fours-sixes, then
    /// optionally difficulty and opponent ID. With fewer than three fields, nothing is shown.
    /// </summary>
    internal void SetData(string userName, PlayGamesScore playerScore)
    {
        Debug.Log("SetData : " + userName);

        if (playerScore != null)
        {
            string metadata = playerScore.metadata;
            // Runs come from the score value; the metadata carries the rest.
            int runs = (int)playerScore.value;

            string[] fields = metadata.Split("-"[0]);

            string cricketerIDText = fields[0];
            string ballsText = fields.Length > 1 ? fields[1] : string.Empty;
            string teamIDText = "1";
            if (fields.Length > 2)
            {
                teamIDText = fields[2];

                int balls = 0;
                // TryParse overwrites the starting values, so text that is not a number gives 0,
                // not 1. Example: "12-30-4-3-2" gives cricketer 12, 30 balls, team 4, Legend
                // difficulty and opponent 4.
                int.TryParse(ballsText, out balls);
                int cricketerID = 1;
                int.TryParse(cricketerIDText, out cricketerID);
                int teamID = 1;
                int.TryParse(teamIDText, out teamID);
                Match.DifficultyMode difficulty = Match.DifficultyMode.Legend;

                if (fields.Length > 5)
                {
                    // Enum.Parse accepts the member name or its number. Fields 3 and 4 are not
                    // read.
                    difficulty = (Match.DifficultyMode)Enum.Parse(typeof(Match.DifficultyMode), fields[5]);
                }

                // The opponent defaults to the player's own team ID when the seventh field is
                // absent.
                int opponentID = teamID;

                if (fields.Length > 6)
                {
                    int.TryParse(fields[6], out opponentID);
                }



                Cricketer c = DownloadTeamsData.MakeCricketer(cricketerID);

                // Nothing is shown when no cricketer is made for the id.
                if (c != null)
                {
                    SetValues(userName, c, runs, balls, teamID, difficulty, opponentID);
                }
            }
        }
    }
}
