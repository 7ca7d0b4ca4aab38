/*
 * Drives the team-selection screen: it steps or sets the selected team on a SetTeamsForMatch or
 * ChoosePlayerTeam, and runs a purchase flow for locked teams. TryUnlockTeam remembers the current
 * index, previews the chosen team and opens the overlay. CompleteUnlockTeam then spends credits,
 * records the team and saves, or falls back to CancelUnlockTeam, which restores the remembered
 * team. The fields oldTeamIndex and unlockTeamID carry state between these calls, so TryUnlockTeam
 * has to run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetTeamsChange : MonoBehaviour {

	public SetTeamsForMatch teams;
	public ChoosePlayerTeam choosePlayerTeam;

	public GameObject OverlayBuyTeam;
	public Text overlayTeamCost;
	public Text overlayTeamHeading;
	public Image overlayTeamImage;
	public Text overlayPlayerCash;

	public bool isChasingTeam = true;

	public Superbar dialogBox;

	/// <summary>
	/// Both stay at -1 until TryUnlockTeam sets them; CompleteUnlockTeam buys only when
	/// unlockTeamID is above 0.
	/// </summary>
	private int oldTeamIndex = -1;
    private int unlockTeamID = -1;

	public void Trigger()
    {
		// Unity objects test false when unassigned or destroyed; SetTeamsForMatch wins if both are
		// set, and nothing happens if neither is.
		if (teams)
		{
            teams.IncreaseIndex(isChasingTeam, 1);
        }
        else if (choosePlayerTeam)
        {
			choosePlayerTeam.IncreaseIndex(1);
        }
    }
    public void SetChosenTeam(int ID)
    {
        if (choosePlayerTeam)
        {
            choosePlayerTeam.SetIndex(ID);
        }

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogEvent(
                "SetTeam",
                "ChooseTeam",
                ID.ToString(),
                1);
        }
    }

    public void TryUnlockTeam(int ID)
    {
        // IDs of 0 or below are ignored, so the overlay stays closed and no state changes.
        if (ID > 0)
        {
            if (choosePlayerTeam)
            {
                oldTeamIndex = choosePlayerTeam.teamIndex;
                choosePlayerTeam.SetIndex(ID);
            }

            OverlayBuyTeam.SetActive(true);
            unlockTeamID = ID;


            Team newTeam = MasterList.GetTeam(unlockTeamID);
            TeamInfo t = newTeam.info;
            overlayTeamCost.text = t.cost + " CR";
            overlayTeamHeading.text = "Unlock " + t.name + "?";
            overlayPlayerCash.text = "YOU HAVE\n" + PlayerData.credits + " CR";
            overlayTeamImage.sprite = newTeam.logoSprite;

            if (GoogleAnalyticsV4.instance != null)
            {
                GoogleAnalyticsV4.instance.LogEvent(
                    "Purchase",
                    "Begin",
                    "Team",
                    t.ID);
            }
        }
    }

    public void CompleteUnlockTeam()
    {
        TeamInfo t = MasterList.GetTeam(unlockTeamID).info;
        int tCost = t.cost;

		// Buys only with enough credits: with 120 CR and a cost of 100, credits drop to 20 and the
		// team is added and saved.
		if (unlockTeamID > 0 && PlayerData.credits >= tCost)
		{
		    // Remove from purchase total
		    PlayerData.credits -= tCost;
            PlayerData.purchasedTeams.Add(unlockTeamID);


            // Update
            if (choosePlayerTeam)
            {
                choosePlayerTeam.SetIndex( unlockTeamID );
            }

		    SaveLoad.Save();

		    // Achievement for purchase of team in CWC mode
		    PlayerData.SetAchievement(
                !PlayerData.ach.hasBoughtTeamCWC,
                GPGStr.ach_hasBoughtTeamCWC,
                100.0,
                TeamAchvCallback  );


            if (GoogleAnalyticsV4.instance != null)
            {
                GoogleAnalyticsV4.instance.LogEvent(
                    "Purchase",
                    "Complete",
                    "Team",
                    t.ID);
            }

            dialogBox.ShowDialogueBox("PURCHASED " + t.name, "CONGRATULATIONS!");
		}
		else
		{
            // On failure the team shown before TryUnlockTeam is restored before the message
            // appears.
            CancelUnlockTeam();

		    dialogBox.ShowDialogueBox("Couldn't unlock " + t.name, "Not enough CR", true);
		}

		OverlayBuyTeam.SetActive(false);
	}

    /// <summary>
    /// Ignores its success flag: each time it runs, it sets the achievement flag and adds 25
    /// credits.
    /// </summary>
    static System.Action<bool> TeamAchvCallback = (bool success) => {
        // Bonus 25CR
        PlayerData.ach.hasBoughtTeamCWC = true;
        PlayerData.credits += 25;
    };

    public void CancelUnlockTeam()
    {
        if (choosePlayerTeam)
        {
             choosePlayerTeam.SetTeam( oldTeamIndex );
        }

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogEvent(
                "Purchase",
                "Cancel",
                "Team",
                unlockTeamID);
        }

        OverlayBuyTeam.SetActive(false);
    }
}
