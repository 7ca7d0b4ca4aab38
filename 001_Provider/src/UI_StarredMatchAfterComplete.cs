/*
 * When the starred-match sequence finishes loading, shows either a continue button or a finish
 * button for the last played match, or hides itself if there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_StarredMatchAfterComplete : MonoBehaviour
{

	public UI_StarredMatchDetails matchDetails;
	public Button finishMatch;
	public Button continueMatch;

	void OnEnable(){
		// While enabled, Load runs on every OnSequenceLoadComplete; OnDisable unsubscribes.
		SequenceStarredMatchesData.OnSequenceLoadComplete += Load;
		Debug.LogError ("LOAD STARRED");
	}

	void OnDisable(){
		SequenceStarredMatchesData.OnSequenceLoadComplete -= Load;

	}


	/// <summary>
	/// Both buttons start hidden; Load turns on the one that fits the last match.
	/// </summary>
	void Awake(){
		continueMatch.gameObject.SetActive(false);
		finishMatch.gameObject.SetActive(false);
	}

	private void Load(){
		// Check if last match played
		
		Debug.Log("Complete check Starred Match!");
		// Check if you haven't played a match yet, i.e. you just downloaded the data
		
		bool hasLastPlayedMatch = false;

		// The details panel shows GetCurrentMatch, while the button choice below is based on
		// LastPlayedMatch.
		if (SeqData.sequence != null && SeqData.sequence.LastPlayedMatch() != null){

			Debug.Log("Previous match exists!");
            matchDetails.Set(SeqData.sequence.GetCurrentMatch());
			hasLastPlayedMatch = true;
		}
		
		if(!hasLastPlayedMatch) {


            Debug.Log("not haveJustFinishedMatch!");
            this.gameObject.SetActive(false);
		} else if(!SeqData.sequence.LastPlayedMatch().isMatchComplete && SeqData.sequence.LastPlayedMatch().isMatchStarted){

			Debug.Log("Previous match incomplete!");

			continueMatch.gameObject.SetActive(true);
		} else {
            Debug.Log("Previous match complete!");

			finishMatch.gameObject.SetActive(true);
		}
	}
}
