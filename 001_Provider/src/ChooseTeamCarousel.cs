using UnityEngine;
using UnityEngine.UI;

public class ChooseTeamCarousel : MonoBehaviour
{

    public SetTeamsChange setTeamsChange;

    /// <summary>
    /// The team prefab that is instatiated
    /// </summary>
    public TeamChooseDisplay teamBlock;

    /// <summary>
    /// Passes the shown team's ID to the parent selector.
    /// </summary>
    public void ClickedTeam()
    {
        //Trigger the team change:
        setTeamsChange.SetChosenTeam(teamBlock.team.info.ID);
    }

    /// <summary>
    /// The unlock logic is left to SetTeamsChange, keyed by the team ID.
    /// </summary>
    public void TryUnlockTeam()
    {
        setTeamsChange.TryUnlockTeam(teamBlock.team.info.ID);
    }
}
