/*
 * Fills one fixture widget from a Match. Team logos are always set; a completed match also gets
 * outcome text, a background tint for the result and an optional post-match line.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITeamMatchup : MonoBehaviour {
    public Image[] t;
    public Text vs;
    public Image bg;
    public Text outcome;

    public void Set(Match m)
    {
        // Get result string if Match has outcome
        if (m.isMatchComplete)
        {
            // For a match that isn't complete, vs, bg and outcome are left untouched.
            vs.text = m.ToStringOutcome();

            switch (m.outcome)
            {
                // A Chasing win tints green, a Defending win red and a Tie a muted green; any
                // other outcome keeps the current colour.
                case Match.MatchOutcome.Chasing:
                    bg.color = new Color(0.07450981f, 1f, 0f, 0.34117648f);
                    break;
                case Match.MatchOutcome.Defending:
                bg.color = new Color(1, 0, 0, 0.4392157f);
                    break;
                case Match.MatchOutcome.Tie:
                    bg.color = new Color(0.41568628f, 0.7176471f, 0.45490196f, 0.34117648f);
                    break;
            }

            if (outcome != null)
            {
                outcome.text = m.ToStringPost();
            }
        }

        t[0].sprite = MasterList.GetTeam(m.chasing.team.ID).logoSprite;
        t[1].sprite = MasterList.GetTeam(m.defending.team.ID).logoSprite;
    }
}
