/*
 * One selectable match in the sequence list. It shows the title, subtitle and team logos, plus
 * either the stars earned or a padlock with the number of stars still needed. StartMatch starts
 * this match in SeqData.sequence and opens the details panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Subcontinent_MatchCircle : MonoBehaviour
{


	public Text title;
	public Text subtitle;
	public Image teamSprite;
	public Image otherTeamSprite;

	public Image[] stars;

	public Image padlock;
	public Text needStars;

	public UI_StarredMatchDetails matchDetails;
	private Match match;
	private int index = 0;

	public void SetMatch(int index, StarredMatch m, int starsEarned){

		title.text = m.name;

		if(m.subtitle != null){
			subtitle.text = m.subtitle;
		}

		teamSprite.sprite = MasterList.GetTeam(m.match.chasing.team.ID).logoSprite;
		otherTeamSprite.sprite = MasterList.GetTeam(m.match.defending.team.ID).logoSprite;

		// Locked when starsEarned is below starsRequired; 4 required with 1 earned shows "Need 3
		// more". A locked circle leaves its star images unchanged.
		if(starsEarned >= m.starsRequired){
			padlock.gameObject.SetActive(false);
			for (int i = 0; i < stars.Length; i++) {
				if(m.bestStar > i){
					stars[i].gameObject.SetActive(true);
				} else {
					stars[i].gameObject.SetActive(false);
				}
			}
		} else {
			padlock.gameObject.SetActive(true);
			needStars.text = "Need\n" + (m.starsRequired - starsEarned) + " more";
		}

		this.match = m.match;
		// StartMatch passes this list position, not the match id, to the sequence.
		this.index = index;



	}

	public void StartMatch(){
		SeqData.sequence.StartMatch(index);
		matchDetails.gameObject.SetActive(true);
		matchDetails.Set(SeqData.sequence.GetCurrentMatch());
	}
}
