/*
 * Shows a starred match: the title, an optional subtitle with both team names, both team logos,
 * and a star image and goal text for each star slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_StarredMatchDetails : MonoBehaviour
{
	public Text title;
	public Text subtitle;

	public Image myTeam;
	public Image cpuTeam;

	public Image[] starImages;
	public Text[] starTexts;

	private int matchIndex = 0;


	public void Set(StarredMatch m){
		title.text = m.name;
		if(subtitle != null){
			subtitle.text = m.match.chasing.team.name + " vs " + m.match.defending.team.name + "\n\n" + m.subtitle;
		}

		myTeam.sprite = MasterList.GetTeam(m.match.chasing.team.ID).logoSprite;
		cpuTeam.sprite = MasterList.GetTeam(m.match.defending.team.ID).logoSprite;



		for (int i = 0; i < starImages.Length; i++) {

			// bestStar sets how many stars light up; a bestStar of 2 with three slots shows the
			// first two. starTexts and m.goals need at least as many entries as starImages.
			if(m.bestStar > i){
				starImages[i].gameObject.SetActive(true);
			} else {
				starImages[i].gameObject.SetActive(false);
			}

			starTexts[i].text = m.goals[i].StarString();
		}


	}
}
