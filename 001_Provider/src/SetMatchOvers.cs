/*
 * Shows and cycles the next match's overs among the options array, keeping MatchData.match.overs
 * and the nextmatchovers PlayerPrefs key in step. Start decides whether the overs come from the
 * current tournament or from the last played sequence match. Otherwise it keeps a remembered value
 * that matches an option, or advances to one. Display treats the stored preference as
 * authoritative, copies it into the match, and greys out the button when overs are locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetMatchOvers : MonoBehaviour {

    public Text textDisplay;
    public bool useTournamentOversInstead;

    /// <summary>
    /// Toggle steps through these in order and wraps around.
    /// </summary>
    public int[] options = new int[3] { 10, 20, 30 };

    // Use this for initialization
    void Start () {

        Debug.Log("MATCH OVER UNCHANGEABLE? " + MatchData.match.oversUnchangeable);

        if(PlayerData.currentTournamentType == PlayerData.TournamentType.Tournament)
        {
            if (TournamentData.saveData != null && MatchData.match == TournamentData.saveData.GetCurrentMatch())
            {
                useTournamentOversInstead = true;
            }
        }
        else if(PlayerData.currentTournamentType == PlayerData.TournamentType.Sequence)
        {
            if(MatchData.match == SeqData.sequence.LastPlayedMatch())
            {
                useTournamentOversInstead = true;
            }
        }

        if (!useTournamentOversInstead) //match from Career > Team Play, user can change overs
        {
           for(int i=0;i<options.Length;i++)
            {
                // GetInt returns 0 for a missing key, which matches none of the default options,
                // so a first run falls through to Toggle.
                if (PlayerPrefs.GetInt("nextmatchovers") == options[i])
                {
                    Display();
                    return;
                }
            }

            // Toggle moves on from the match's current overs; with the default options, 20 becomes
            // 30, 30 wraps to 10, and a value not in options becomes 10.
            Toggle();
        }
        else //match from Career > Tournaments > ... , user cannot change overs
        {
            if (PlayerData.currentTournamentType == PlayerData.TournamentType.Tournament)
            {
                MatchData.match.overs = TournamentData.saveData.tournament.overs;

                // Overs become locked only if the tournament says they are not changeable;
                // otherwise the player may still toggle away from the tournament value.
                if (!TournamentData.saveData.tournament.oversChangeable)
                {
                    MatchData.match.oversUnchangeable = true;
                }

                PlayerPrefs.SetInt("nextmatchovers", TournamentData.saveData.tournament.overs);
            }
            else if (PlayerData.currentTournamentType == PlayerData.TournamentType.Sequence)
            {
                MatchData.match.overs = SeqData.sequence.LastPlayedMatch().overs;

                PlayerPrefs.SetInt("nextmatchovers", SeqData.sequence.LastPlayedMatch().overs);

                Debug.Log("SET MATCH OVERS TO " + SeqData.sequence.LastPlayedMatch().overs);
            }

            Display();
        }
    }

    private void Display()
    {
        // A missing or zero preference defaults to 10 overs, written back so that later reads
        // agree.
        if (PlayerPrefs.GetInt("nextmatchovers") > 0)
        {
            MatchData.match.overs = PlayerPrefs.GetInt("nextmatchovers");
        }
        else
        {
            PlayerPrefs.SetInt("nextmatchovers", 10);
            MatchData.match.overs = 10;
        }

        textDisplay.text = (PlayerPrefs.GetInt("nextmatchovers") + " Overs");

        if (MatchData.match.oversUnchangeable)
        {
            if (GetComponent<Button>())
            {
                GetComponent<Button>().interactable = false;
                
                Image im = GetComponent<Image>();

                im.color = im.color * 0.7f;
            }
        }

    }

    public void Toggle()
    {
        if (!MatchData.match.oversUnchangeable)
        {
            bool setOversOnce = false;

            for (int i = 0; i < options.Length; i++)
            {
                if (MatchData.match.overs == options[i])
                {
                    MatchData.match.overs = options[(i + 1) % options.Length];
                    setOversOnce = true;
                    break;
                }
            }

            if(!setOversOnce)
            {
                MatchData.match.overs = options[0];
            }
        }

        // This runs even when locked, so a locked Toggle just re-saves and redisplays the current
        // overs.
        PlayerPrefs.SetInt("nextmatchovers", MatchData.match.overs);
        Display();
    }
}
