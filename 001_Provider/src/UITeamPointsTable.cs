/*
 * Fills one points-table row for a TournamentTeam: name, wins, losses, ties, points from the pool,
 * the logo and an optional second logo.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITeamPointsTable : MonoBehaviour
{
    public TournamentTeam team;

    public Text  name, wins, losses, ties, points;
    public Image logo, logo2;

    public bool tintIfPlayerTeam;
    public Color tintColor = Color.red;

    public void Set(TournamentTeam row, TournamentPool pool)
    {
        team = row;

        name.text = team.team.name;
        wins.text = team.wins + "";
        losses.text = team.losses + "";
        ties.text = team.ties + "";
        points.text = pool.GetPoints(team) + "";
        logo.sprite = MasterList.GetTeam(team.team.ID).logoSprite;
        if (logo2)
        {
            logo2.sprite = logo.sprite;
        }

        // Rows for other teams are never set back to another colour, so a reused row keeps
        // tintColor.
        if (tintIfPlayerTeam && row.team.ID == pool.GetMyTeam().team.ID)
        {
            this.GetComponent<Image>().color = tintColor;
        }
    }
}
