/*
 * Shows the finished match's outcome as text when the scene starts, triggering the save component
 * first if needed. Tournaments show win or loss margins; sequences show scenario success or
 * failure.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchOutcomeDisplay : MonoBehaviour {

	public TextMesh textOutcome;
	public SaveMatchDataToTournament saveMatch;

	void Start () {

		// Triggers the save if a match is still held or the save has not run yet.
		if(MatchData.match != null || !saveMatch.hasBeenTriggered)
			saveMatch.Trigger();
		if(PlayerData.currentTournamentType == PlayerData.TournamentType.Tournament)
		{
			// Chasing is a win by wickets, Defending a loss by runs; margins above 1 take the
			// plural.
			if(saveMatch.finishedMatch.outcome == Match.MatchOutcome.Chasing)
				textOutcome.text = "won by " + saveMatch.finishedMatch.winBy + (saveMatch.finishedMatch.winBy>1? " wickets":  " wicket");
			else if(saveMatch.finishedMatch.outcome == Match.MatchOutcome.Defending)
				textOutcome.text = "Lost by " + saveMatch.finishedMatch.winBy + (saveMatch.finishedMatch.winBy>1? " runs":  " run");
			else
				textOutcome.text = "Match Tied";
		}
		else if(PlayerData.currentTournamentType == PlayerData.TournamentType.Sequence)
		{
			if(saveMatch.finishedMatch.outcome == Match.MatchOutcome.Chasing)
				textOutcome.text = "COMPLETED SCENARIO!";
			else if(saveMatch.finishedMatch.outcome == Match.MatchOutcome.Defending)
				textOutcome.text = "FAILED SCENARIO";
			else
				textOutcome.text = "Match Tied";
		}
	}
}
