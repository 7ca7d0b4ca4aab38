/*
 * Draws one match card: title and description text, both team logos, a background colour from
 * stdWinLossColors and a short result marker. The news ticker calls Set with a MatchNews, which
 * writes the text and then defers to Set(Match) for colour, marker and logos. Set(bool) fills the
 * TBA placeholder used for empty slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMatchReport : MonoBehaviour
{
    public Image[] teams;
    public Text title;
    public Text desc;
    public Image bg;
    public Text vs;

    public Color[] stdWinLossColors; //0 = tie, 1 = win, 2 = loss, 3 = in progress, 4 = complete not my match, 5 = upcoming not my match, 6 = upcoming my match

    public void Set(bool empty)
    {
        title.text = "TBA";
        desc.text = "TBA";
    }

    public void Set(Match m)
    {
        // Logos come from the master team list, looked up by ID, not from the match's own team
        // objects.
        Team chasingTeam = MasterList.GetTeam(m.chasing.team.ID);
        Team defendingTeam = MasterList.GetTeam(m.defending.team.ID);

        if (m.isMatchComplete)
        {
            // Compares against the player's team entry by reference. The w/l letter follows the
            // outcome value: Chasing gives "w" and Defending gives "l"; the colour is the player's
            // win or loss.
            if (m.chasing == TournamentData.saveData.GetMyTeam() || m.defending == TournamentData.saveData.GetMyTeam())
            {
                switch (m.outcome)
                {
                    case Match.MatchOutcome.Chasing:
                        bg.color = stdWinLossColors[m.chasing == TournamentData.saveData.GetMyTeam() ? 1 : 2];
                        vs.text = "w";
                        break;
                    case Match.MatchOutcome.Defending:
                        bg.color = stdWinLossColors[m.defending == TournamentData.saveData.GetMyTeam() ? 1 : 2];
                        vs.text = "l";
                        break;
                    case Match.MatchOutcome.Tie:
                        bg.color = stdWinLossColors[0];
                        vs.text = "t";
                        break;
                }
            }
            else
            {
                // Matches without the player's team always use colour 4, whatever the outcome.
                bg.color = stdWinLossColors[4];
                switch (m.outcome)
                {
                    case Match.MatchOutcome.Chasing:
                        vs.text = "w";
                        break;
                    case Match.MatchOutcome.Defending:
                        vs.text = "l";
                        break;
                    case Match.MatchOutcome.Tie:
                        vs.text = "t";
                        break;
                }
            }
        }
        else
        {
            // Unfinished matches use colour 3 when started or when this is the current match;
            // otherwise they use 6 if the player's team plays and 5 if not.
            if (m.isMatchStarted || m == TournamentData.saveData.GetCurrentMatch())
            {
                bg.color = stdWinLossColors[3];
                vs.text = "vs";
            }
            else
            {
                if (m.chasing == TournamentData.saveData.GetMyTeam() || m.defending == TournamentData.saveData.GetMyTeam())
                {
                    bg.color = stdWinLossColors[6];
                }
                else
                {
                    bg.color = stdWinLossColors[5];
                }

                vs.text = "vs";
            }
        }

        teams[0].sprite = chasingTeam.logoSprite;
        teams[1].sprite = defendingTeam.logoSprite;
    }

    public void Set(UIMatchNewsTicker.MatchNews matchNews)
    {
        title.text = matchNews.article[0];
        desc.text = matchNews.article[1];
        // Text is set first, then Set(Match) finishes the card.
        Set(matchNews.match);
    }
}
