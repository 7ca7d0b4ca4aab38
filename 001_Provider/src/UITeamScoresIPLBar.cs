/*
 * Sets a bar's team logos, score text and player-count text, and sizes its height between
 * lowestHeight and highestHeight according to score over maxScore.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITeamScoresIPLBar: MonoBehaviour
{
	public Image[] teamLogo;

	public Text totalScore;

	public Text playerCount;

	public float lowestHeight = 263;
	
	public float highestHeight = 617;

	public void SetTeam(int teamID, int score, int count, int maxScore){
		Team team = MasterList.GetTeam(teamID);
		foreach(Image img in teamLogo)
		{
			img.sprite = team.logoSprite;
		}

		// Values of 1000 or more are shown in thousands with one decimal; for example, 2500
		// becomes "2.5 k".
		if(score >= 1000){
			totalScore.text = (score/1000.0).ToString("0.0") +" k";
		} else {
			totalScore.text = score + ""; 
		}
		
		if(count >= 1000){
			playerCount.text = (count/1000.0).ToString("0.0") +" k";
		} else {
			playerCount.text = count + ""; 
		}

		// With the default heights, a score of 500 against a maxScore of 1000 gives 263 + 0.5 ×
		// 354 = 440.
		this.GetComponent<RectTransform>().sizeDelta = new Vector2(this.GetComponent<RectTransform>().sizeDelta.x, lowestHeight + (score/(float)maxScore) * (highestHeight - lowestHeight));
	}
}
