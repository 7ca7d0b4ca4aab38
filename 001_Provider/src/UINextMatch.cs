/*
 * On Start, shows the names and logos of the two teams from GetMatchTeams, looking each one up in
 * MasterList by ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINextMatch : MonoBehaviour
{
    public Text[] teamName;
    public Image[] teamLogo;

    // Use this for initialization
    void Start()
    {
        // Entries 0 and 1 of teamName and teamLogo go with the first and second teams returned.
        teamName[0].text = MasterList.GetTeam(TournamentData.saveData.GetMatchTeams()[0].team.ID).ToString();
        teamName[1].text = MasterList.GetTeam(TournamentData.saveData.GetMatchTeams()[1].team.ID).ToString();
        teamLogo[0].sprite = MasterList.GetTeam(TournamentData.saveData.GetMatchTeams()[0].team.ID).logoSprite;
        teamLogo[1].sprite = MasterList.GetTeam(TournamentData.saveData.GetMatchTeams()[1].team.ID).logoSprite;
    }
}
