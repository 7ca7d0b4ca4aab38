/*
 * Chooses, on Awake, whether the screen offers to resume the current tournament match or to start
 * the next one. When the current match has started but not finished, the continue object is shown
 * with both teams' logos. When there is no save data or no tournament, the first non-null saved
 * tournament is loaded instead, and the buttons are left as they are. GoToContinueMatch then makes
 * that match current and loads the scene named there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ContinuePreviousMatch : MonoBehaviour {

    public GameObject continuePrevMatch;
    public GameObject startNextMatch;

    public Image teamChaseImage;
    public Image teamDefendImage;

    public void GoToContinueMatch()
    {
        // MatchData.match has to be set before the scene change so the next scene picks up this
        // match.
        MatchData.match = TournamentData.saveData.GetCurrentMatch();
        SceneManager.LoadScene("AdvertisementBeforeGame");
    }

    public bool disable = false;

    private int waitTime = 12;

    void Awake()
    {
        // When disable is true, Awake does nothing at all.
        if (!disable)
        {
            if (TournamentData.saveData == null)
            {
                LoadLatestTournament();
            }
            else if (TournamentData.saveData.tournament != null)
            {
                // GetCurrentMatch is called each time it is needed; a match counts as resumable
                // only when it has started and is not yet complete.
                if (TournamentData.saveData.GetCurrentMatch().isMatchStarted && !TournamentData.saveData.GetCurrentMatch().isMatchComplete)
                {
                    if (continuePrevMatch != null)
                        continuePrevMatch.SetActive(true);

                    if (startNextMatch != null)
                        startNextMatch.SetActive(false);

                    if (teamChaseImage != null)
                        teamChaseImage.sprite = MasterList.GetTeam(TournamentData.saveData.GetCurrentMatch().chasing.team.ID).logoSprite;

                    if (teamDefendImage != null)
                        teamDefendImage.sprite = MasterList.GetTeam(TournamentData.saveData.GetCurrentMatch().defending.team.ID).logoSprite;
                }
                else
                {
                    if (continuePrevMatch != null)
                        continuePrevMatch.SetActive(false);

                    if (startNextMatch != null)
                        startNextMatch.SetActive(true);
                }
            }
            else
            {
                LoadLatestTournament();
            }
        }
    }

    private void LoadLatestTournament()
    {
        SaveLoad.Load();

        // Takes the first non-null saved tournament in list order. If there is none,
        // TournamentData.saveData keeps its previous value.
        foreach (var data in PlayerData.currentTournaments)
        {
            if (data != null)
            {
                TournamentData.saveData = data;
                break;
            }
        }
    }
}
