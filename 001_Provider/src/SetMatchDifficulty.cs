/*
 * Shows and edits the next match's difficulty, which is stored in MatchData.match and remembered
 * under the nextmatchdifficulty PlayerPrefs key. Display first decides whether the difficulty is
 * locked to the current tournament or sequence match. If it is not locked, Display loads the
 * remembered value; if it is, a tournament's difficulty is copied in and saved. It then writes the
 * difficulty name, sets star opacity, and disables the button when the match marks difficulty
 * unchangeable. Toggle and both Choose overloads change the difficulty, save it and call Display
 * again, so Display runs on every change and not only at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetMatchDifficulty : MonoBehaviour {

	public Text textDisplay;
	public Image[] starsDisplay;
    /// <summary>
    /// Once Display sets this true it is never reset, so later Display calls keep taking the locked
    /// path.
    /// </summary>
    public bool useTournamentDifficultyInstead;

    void Start()
    {
        Display();
    }

    private void Display()
    {
        if(PlayerData.currentTournamentType == PlayerData.TournamentType.Tournament)
        {
            // A tournament match locks only when it is the tournament's current match and the
            // tournament forbids difficulty changes.
            if (TournamentData.saveData != null && MatchData.match == TournamentData.saveData.GetCurrentMatch() && TournamentData.saveData.tournament.difficultyUnchangeable)
            {
                Debug.Log("Use tournament difficulty instead");
                useTournamentDifficultyInstead = true;
            }
        }
        else if (PlayerData.currentTournamentType == PlayerData.TournamentType.Sequence)
        {
            // A sequence match locks when it is the sequence's last played match, with no further
            // condition.
            if (MatchData.match == SeqData.sequence.LastPlayedMatch())
            {
                useTournamentDifficultyInstead = true;
            }
        }

        if (!useTournamentDifficultyInstead)    //Regular match against team in playercareer; user can change difficulty
        {
            if (!PlayerPrefs.HasKey("nextmatchdifficulty"))
            {
                // First run stores Amateur as an int, which is cast back to a DifficultyMode below.
                PlayerPrefs.SetInt("nextmatchdifficulty", (int)Match.DifficultyMode.Amateur);
            }

            // The stored int is cast straight back to the enum, so the saved value decides the
            // difficulty of unlocked matches.
            MatchData.match.difficulty = (Match.DifficultyMode)PlayerPrefs.GetInt("nextmatchdifficulty");            
        }
        else    //If its tournament, set difficulty to tournament difficulty and do not change afterwards
        {
            if (PlayerData.currentTournamentType == PlayerData.TournamentType.Tournament)
            {
                MatchData.match.difficulty = TournamentData.saveData.tournament.difficulty;
                // Saving it means a later unlocked match starts from this tournament's difficulty.
                PlayerPrefs.SetInt("nextmatchdifficulty", (int)MatchData.match.difficulty);
            }
            else if (PlayerData.currentTournamentType == PlayerData.TournamentType.Sequence)
            {
                // Sequence matches keep whatever difficulty MatchData.match already holds; nothing
                // is loaded or saved here.
                Debug.Log("GET MATCH DIFFICULTY " + MatchData.match.difficulty);
            }
        }

        Debug.Log("MATCH DIFFICULTY UNCHANGEABLE? " + MatchData.match.setDifficultyUnchangeable);

        if (textDisplay)
            textDisplay.text = MatchData.match.difficulty.ToString();

        // The first three images act as stars: opaque for each level reached and 0.2 alpha
        // otherwise, so Professional shows two opaque and one faint; any other difficulty value
        // leaves them untouched.
        if (starsDisplay.Length >= 3)
        {
            switch (MatchData.match.difficulty)
            {
                case Match.DifficultyMode.Amateur:
                    starsDisplay[0].color = new Color(starsDisplay[0].color.r, starsDisplay[0].color.g, starsDisplay[0].color.b, 1);
                    starsDisplay[1].color = new Color(starsDisplay[1].color.r, starsDisplay[1].color.g, starsDisplay[1].color.b, 0.2f);
                    starsDisplay[2].color = new Color(starsDisplay[2].color.r, starsDisplay[2].color.g, starsDisplay[2].color.b, 0.2f);

                    break;
                case Match.DifficultyMode.Professional:
                    starsDisplay[0].color = new Color(starsDisplay[0].color.r, starsDisplay[0].color.g, starsDisplay[0].color.b, 1);
                    starsDisplay[1].color = new Color(starsDisplay[1].color.r, starsDisplay[1].color.g, starsDisplay[1].color.b, 1);
                    starsDisplay[2].color = new Color(starsDisplay[2].color.r, starsDisplay[2].color.g, starsDisplay[2].color.b, 0.2f);
                    break;
                case Match.DifficultyMode.Legend:
                    starsDisplay[0].color = new Color(starsDisplay[0].color.r, starsDisplay[0].color.g, starsDisplay[0].color.b, 1);
                    starsDisplay[1].color = new Color(starsDisplay[1].color.r, starsDisplay[1].color.g, starsDisplay[1].color.b, 1);
                    starsDisplay[2].color = new Color(starsDisplay[2].color.r, starsDisplay[2].color.g, starsDisplay[2].color.b, 1);
                    break;


            }
        }

        if(MatchData.match.setDifficultyUnchangeable)
        {
            if(GetComponent<Button>())
            {
                GetComponent<Button>().interactable = false;

                // Dims the button's image by multiplying its color by 0.7, which also lowers
                // alpha.
                Image im = GetComponent<Image>();

                im.color = im.color * 0.7f;
            }
        }

    }

    public void Toggle()
    {
        // A locked match ignores the toggle entirely.
        if (!MatchData.match.setDifficultyUnchangeable)
        {
            // Cycles Amateur to Professional to Legend and back to Amateur.
            switch (MatchData.match.difficulty)
            {
                case Match.DifficultyMode.Amateur:
                    MatchData.match.difficulty = Match.DifficultyMode.Professional;
                    break;
                case Match.DifficultyMode.Professional:
                    MatchData.match.difficulty = Match.DifficultyMode.Legend;
                    break;
                case Match.DifficultyMode.Legend:
                    MatchData.match.difficulty = Match.DifficultyMode.Amateur;
                    break;
            }

            Choose(MatchData.match.difficulty);
        }
    }

    public void Choose(Match.DifficultyMode mode)
    {
        MatchData.match.difficulty = mode;
        PlayerPrefs.SetInt("nextmatchdifficulty", (int)MatchData.match.difficulty);
        Display();
    }

    public void Choose(int mode)
    {
        // Indices 0, 1 and 2 map to the three levels; any other int falls back to Amateur.
        Match.DifficultyMode difficulty = Match.DifficultyMode.Amateur;

        switch (mode)
        {
            case 0: difficulty = Match.DifficultyMode.Amateur; break;
            case 1: difficulty = Match.DifficultyMode.Professional; break;
            case 2: difficulty = Match.DifficultyMode.Legend; break;
        }
        PlayerPrefs.SetInt("nextmatchdifficulty", (int)difficulty);
        MatchData.match.difficulty = difficulty;
        Display();
    }
}
