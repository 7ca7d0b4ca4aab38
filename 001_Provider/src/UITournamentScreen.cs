/*
 * Picks which tournament panel to show and highlights the current knockout round. On Start,
 * knockout stages show the knockout tables and the group stage shows the group tables, with the
 * other panels hidden; setting enableDisableEnable to false skips this switch. All knockOutGlitter
 * markers are hidden first, and in knockout stages one is then shown based on the name of the last
 * group. ToggleScreen lets buttons change panels by index later.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITournamentScreen : MonoBehaviour
{
    public Transform GroupTables;
    public Transform KnockoutTables;
    public Transform MyTeam;
    public Transform HighScores;
    public Transform[] knockOutGlitter;

    /// <summary>
    /// When false, Start leaves panel visibility as set in the scene and only updates the round
    /// markers.
    /// </summary>
    public bool enableDisableEnable = true;

	private void Start () {
        if (TournamentData.saveData.tournament.inKnockoutStages)
        {
            if (enableDisableEnable)
            {
                GroupTables.gameObject.SetActive(false);
                KnockoutTables.gameObject.SetActive(true);
                MyTeam.gameObject.SetActive(false);
                // HighScores is optional, so every switch checks it for null.
                if (HighScores != null)
                HighScores.gameObject.SetActive(false);
            }

            // All markers are hidden before one is turned on, so only one round is highlighted.
            foreach (Transform t in knockOutGlitter)
                t.gameObject.SetActive(false);

            // The last group is taken as the current round: "Final" lights entry 2, "Semi-finals"
            // entry 1 and any other name entry 0. The array needs at least three entries.
            if (TournamentData.saveData.tournament.groups[TournamentData.saveData.tournament.groups.Count - 1].name == "Final")
            {
                knockOutGlitter[2].gameObject.SetActive(true);
            }
            else if (TournamentData.saveData.tournament.groups[TournamentData.saveData.tournament.groups.Count - 1].name == "Semi-finals")
            {
                knockOutGlitter[1].gameObject.SetActive(true);
            }
            else
                knockOutGlitter[0].gameObject.SetActive(true);

        }
        else
        {
            if (enableDisableEnable)
            {
                GroupTables.gameObject.SetActive(true);
                KnockoutTables.gameObject.SetActive(false);
                MyTeam.gameObject.SetActive(false);
                if (HighScores != null)
                    HighScores.gameObject.SetActive(false);
            }

            // The group stage shows no round marker.
            foreach (Transform t in knockOutGlitter)
                t.gameObject.SetActive(false);

        }
	}

    /// <summary>
    /// Shows one panel by index: 0 group tables, 1 knockout tables, 2 my team, 3 high scores. Any
    /// other index changes nothing.
    /// </summary>
    public void ToggleScreen(int screenID)
    {
        switch (screenID)
        {
            case 0:
                GroupTables.gameObject.SetActive(true);
                KnockoutTables.gameObject.SetActive(false);
                MyTeam.gameObject.SetActive(false);
                if (HighScores != null)
                    HighScores.gameObject.SetActive(false);
                break;
            case 1:
                GroupTables.gameObject.SetActive(false);
                KnockoutTables.gameObject.SetActive(true);
                MyTeam.gameObject.SetActive(false);
                if (HighScores != null)
                    HighScores.gameObject.SetActive(false);
                break;
            case 2:
                GroupTables.gameObject.SetActive(false);
                KnockoutTables.gameObject.SetActive(false);
                MyTeam.gameObject.SetActive(true);
                if (HighScores != null)
                    HighScores.gameObject.SetActive(false);
                break;
            case 3:
                GroupTables.gameObject.SetActive(false);
                KnockoutTables.gameObject.SetActive(false);
                MyTeam.gameObject.SetActive(false);
                if (HighScores != null)
                    HighScores.gameObject.SetActive(true);
                break;
        }
    }
}
