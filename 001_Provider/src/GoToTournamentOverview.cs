/*
 * Sets LoadingScreen.levelName to the overview scene for the current tournament or sequence, then
 * always loads the "Loading" scene. The tournament case also sets MatchData.match. If no case sets
 * a name, the earlier levelName stands.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoToTournamentOverview : MonoBehaviour {

    public void Trigger()
    {
        switch(PlayerData.currentTournamentType)
        {
            case PlayerData.TournamentType.Tournament:
                // Built from the tournament's name; if that throws a UnityException, Menu is used
                // instead.
                if (TournamentData.saveData.tournament != null)
                {
                    try { LoadingScreen.levelName = "TOverview_" + TournamentData.saveData.tournament.name; }
                    catch (UnityEngine.UnityException) { LoadingScreen.levelName = "Menu"; }
                    // The current match is the one waiting to be played, as SetData leaves it.
                    MatchData.match = TournamentData.saveData.GetCurrentMatch();
                    // A decided tournament ends once in the champions' scene.
                    if (TournamentData.saveData.tournament.tournamentWinner != null && !TournamentData.saveData.tournament.tournamentComplete)
                        LoadingScreen.levelName = "Champions";
                }
                break;
            // A sequence with a null ID, or one whose name lookup throws a UnityException, falls
            // back to Menu.
            case PlayerData.TournamentType.Sequence:
                if (SeqData.sequence != null)
                {
                    try
                    {
                        if (SeqData.sequence.ID != null)
                            LoadingScreen.levelName = "SOverview_" + SeqData.sequence.ID;
                        else
                            LoadingScreen.levelName = "Menu";
                    }
                    catch (UnityEngine.UnityException) { LoadingScreen.levelName = "Menu"; }
                }
                break;
        }

        // Runs for every tournament type, including one that matches no case.
        SceneManager.LoadScene("Loading");
    }
	
}
