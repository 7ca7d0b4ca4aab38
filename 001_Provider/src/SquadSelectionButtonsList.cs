/*
 * Drives a squad-selection panel whose child buttons stand for the cricketers of one team, chosen
 * by whichOne, and lets the user swap two positions in that team. ChooseSwapPlayer alternates
 * between filling the first and the second swap spot on each click, recolours the buttons and
 * updates two stats cards. Swap exchanges the two cricketers in the team list, writes the team
 * back into the tournament or sequence data and MatchData.match, then refreshes every label
 * through SetNames. Update waits one frame, then reads the default button colours from child 0 and
 * child 11 and runs the first SetNames, so at least twelve child buttons are expected.
 */
using UnityEngine;
using UnityEngine.UI;

public class SquadSelectionButtonsList : MonoBehaviour {
	public SetTeamsForMatch teams;
	public SetPlayerStatsCard statsCard1;
	public SetPlayerStatsCard statsCard2;

	public Match.MatchOutcome whichOne;
	/// <summary>
	/// Any whichOne value other than Defending reads the chasing team.
	/// </summary>
	TournamentTeam shownTeam { get { return whichOne == Match.MatchOutcome.Defending ? teams.defending : teams.chasing; } }
	/// <summary>
	/// Spots start at 0 and 1, the same two cricketers SetNames first puts on the two cards.
	/// </summary>
	public int chosenSwapSpot1;
	public int chosenSwapSpot2 = 1;

	public bool swapReady;
	public Button swapButton;

	public Text battingOverallText;
	public Text bowlingOverallText;
	public Text expectedTargetText;

	/// <summary>
	/// Counts frames before setup: the first Update lowers it from 1 to 0, the second runs setup
	/// and leaves it at -1, and after that Update does nothing.
	/// </summary>
	private int wait = 1;

	private bool initialSetupComplete = false;

	private Color defaultButtonColor_FirstXI;
	private Color defaultButtonColor_Subs;

	public bool useCustomColors;
	public Color custom_Clicked;
	public Color custom_UnClicked;
	public Color custom_Subs;

	/// <summary>
	/// swapReady flips on every call, so clicks alternate between spot 1 and spot 2. For example,
	/// clicking 3 and then 12 gives spot 1 = 3 and spot 2 = 12, and the swap button appears.
	/// </summary>
	public void ChooseSwapPlayer (int index) {
		Color deselectedColor;

		if (!swapReady)
		{
			//Clicked button default back to original color
			//Now choose the first grey button to select for swap.
			if (chosenSwapSpot1 < 11)
			{
				if (!useCustomColors)
					deselectedColor = defaultButtonColor_FirstXI;
				else
					deselectedColor = custom_UnClicked;
			}
			else
			{
				if (!useCustomColors)
					deselectedColor = defaultButtonColor_Subs;
				else
					deselectedColor = custom_Subs;
			}
			// The old button is restored before its index is overwritten, so only the current pair
			// stays highlighted.
			transform.GetChild (chosenSwapSpot1).GetComponent <Image> ().color = deselectedColor;
			chosenSwapSpot1 = index;

			if (statsCard1)
				statsCard1.SetCardData (shownTeam.team.cricketers[chosenSwapSpot1]);

			swapReady = true;
		}
		else
		{
			//Clicked button default back to original color
			if (chosenSwapSpot2 < 11)
			{
				if (!useCustomColors)
					deselectedColor = defaultButtonColor_FirstXI;
				else
					deselectedColor = custom_UnClicked;
			}
			else
			{
				if (!useCustomColors)
					deselectedColor = defaultButtonColor_Subs;
				else
					deselectedColor = custom_Subs;
			}
			transform.GetChild (chosenSwapSpot2).GetComponent <Image> ().color = deselectedColor;
			chosenSwapSpot2 = index;

			if (statsCard2)
				statsCard2.SetCardData (shownTeam.team.cricketers[chosenSwapSpot2]);

			swapReady = false;
		}

		Color selectedColor;
		//Light colour of gray buttons
		if(index < 11)
		{
			// Multiplying a Color by 0.4 scales all four channels, alpha included, so a default
			// colour with alpha 1 becomes alpha 0.4.
			if (!useCustomColors)
				selectedColor = defaultButtonColor_FirstXI*0.4f;
			else
				selectedColor = custom_Clicked;
		}
		else
		{
			if (!useCustomColors)
				selectedColor = defaultButtonColor_Subs*0.4f;
			else
				selectedColor = custom_Clicked;
		}
		transform.GetChild (index).GetComponent <Image> ().color = selectedColor;

		// When both spots hold the same index, a swap would exchange a cricketer with itself, so
		// the button stays hidden.
		if (chosenSwapSpot1 != chosenSwapSpot2)
			swapButton.gameObject.SetActive (true);
		else
			swapButton.gameObject.SetActive (false);
	}

	/// <summary>
	/// Exchanges the cricketers at the two chosen spots through a temporary, in whichever team
	/// whichOne selects; for any other whichOne nothing is exchanged but SetNames still runs.
	/// </summary>
	public void Swap () {
		
		switch (whichOne)
		{
		case Match.MatchOutcome.Chasing :
		
			//Keeps the cricketer of the first chosen spot.
			Cricketer cricketer = teams.chasing.team.cricketers [chosenSwapSpot1];
			
			//Replaces the first chosen spot's cricketer with the cricketer of the second chosen spot.
			teams.chasing.team.cricketers [chosenSwapSpot1] = teams.chasing.team.cricketers [chosenSwapSpot2];
			//Puts the kept cricketer into the second chosen spot.
			teams.chasing.team.cricketers [chosenSwapSpot2] = cricketer;

			//If Tournament.
			if (PlayerData.currentTournamentType == PlayerData.TournamentType.Tournament && TournamentData.saveData != null)
			{
				// In tournament mode the edited team goes into the current match and the saved
				// team. MatchData.match is pointed at that match, so SetExpectedTarget, run from
				// SetNames, reads the new line-up.
				TournamentData.saveData.GetCurrentMatch ().chasing = teams.chasing;

				//Update the save data team as well.
				TournamentData.saveData.SetMyTeam (teams.chasing.team);
				
				MatchData.match = TournamentData.saveData.GetCurrentMatch ();
			}
			//If Sequence.
			else if (PlayerData.currentTournamentType == PlayerData.TournamentType.Sequence)
			{
				// In sequence mode the last played match takes the team, and the saved team is not
				// updated.
				SeqData.sequence.LastPlayedMatch ().chasing = teams.chasing;
				MatchData.match = SeqData.sequence.LastPlayedMatch ();
			}
		
		break;

		case Match.MatchOutcome.Defending:

			Cricketer cricketer2 = teams.defending.team.cricketers[chosenSwapSpot1];

			teams.defending.team.cricketers[chosenSwapSpot1] = teams.defending.team.cricketers[chosenSwapSpot2];
			teams.defending.team.cricketers[chosenSwapSpot2] = cricketer2;

			//If Tournament.
			if (PlayerData.currentTournamentType == PlayerData.TournamentType.Tournament && TournamentData.saveData != null)
			{
				TournamentData.saveData.GetCurrentMatch().defending = teams.defending;
				TournamentData.saveData.SetMyTeam(teams.defending.team);

				MatchData.match = TournamentData.saveData.GetCurrentMatch();
			}
			//If Sequence.
			else if (PlayerData.currentTournamentType == PlayerData.TournamentType.Sequence)
			{
				SeqData.sequence.LastPlayedMatch ().defending = teams.defending;
				MatchData.match = SeqData.sequence.LastPlayedMatch ();
			}

		break;
		}

		SetNames ();
	}

	void SetNames () {
		// The first time buttons exist, the cards show the first two cricketers of the shown team.
		if (transform.childCount > 1 && !initialSetupComplete)
		{
			if (statsCard1)
				statsCard1.SetCardData (shownTeam.team.cricketers [0]);
			if (statsCard2)
				statsCard2.SetCardData (shownTeam.team.cricketers [1]);

			initialSetupComplete = true;
		}

		//Changes name of buttons to give button accurate info.
		int buttonCount = transform.childCount;

		// Buttons past the end of the team list are hidden instead of labelled; for example, 14
		// buttons and 13 cricketers hide the last button.
		for (int i=0; i<buttonCount; i++) {
			Cricketer cricketer = null;
			switch (whichOne)
			{
			case Match.MatchOutcome.Chasing : 
				if (teams.chasing.team.cricketers.Count > i)
					cricketer = teams.chasing.team.cricketers[i];
				else
					transform.GetChild (i).gameObject.SetActive (false);	
			break;
			case Match.MatchOutcome.Defending : 
				if (teams.defending.team.cricketers.Count > i)
					cricketer = teams.defending.team.cricketers[i];
				else
					transform.GetChild (i).gameObject.SetActive (false);	
			break;
			}

			if (cricketer != null)
			{
				//Set text on button.
				transform.GetChild (i).GetChild (0).GetComponent <Text> ().text = cricketer.FullName ();

				//Set text on card.
				string arm = "R";
				// The handedness letter is R unless bat_RightHanded is false.
				if (!cricketer.bat_RightHanded)
					arm = "L";
				transform.GetChild (i).GetComponent <SquadSelectPlayer> ().SetPlayer (
					cricketer.PrefName (), cricketer.GetBattingOvr ()+ "", arm, cricketer.GetBowlingOvr ()+ ""
				);
			}
		}

		// The int cast truncates, so a skill of 78.9 shows as 78.
		if (battingOverallText != null)
			battingOverallText.text = (int)shownTeam.team.CalculateBattingSkill() + "";

		if (bowlingOverallText != null)
			bowlingOverallText.text = (int)shownTeam.team.CalculateBowlingSkill() + "";

		//Set Expected Target to win.
		SetExpectedTarget ();
	}

	/// <summary>
	/// Shows two GetTargetScore results joined by a hyphen, called with 0 and then 1 as the second
	/// argument.
	/// </summary>
	public void SetExpectedTarget () {
		if (expectedTargetText != null)
			expectedTargetText.text = FirstInning.GetTargetScore(MatchData.match, 0f) + "-" + FirstInning.GetTargetScore(MatchData.match, 1f);
	}

	void Update () {
		if (wait == 0)
		{
			// The colours are read before any recolouring happens, so ChooseSwapPlayer can later
			// restore them.
			defaultButtonColor_FirstXI = transform.GetChild (0).GetComponent <Image>().color;
			defaultButtonColor_Subs = transform.GetChild (11).GetComponent <Image>().color;
			
			SetNames ();
			wait--;
		}
		else if (wait > 0)
			wait--;
	}
}
