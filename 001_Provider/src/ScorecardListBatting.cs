/*
 * Rebuilds a batting scorecard each time the object is enabled. It removes previously cloned rows
 * and then clones a template row for each batter. When a referee is set, the rows come from the
 * current inning's chasing stats; otherwise they come from the assigned batting field.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScorecardListBatting : MonoBehaviour {
	public BatterCardScoreboard template;
	
	public MatchReferee referee;

	public BattingStats batting;

	void OnEnable(){
		Trigger ();
	}

	public void Trigger() {
		if(referee) {
			batting = MatchData.match.GetInning().chasingStats;
		}

		int count = 0;

			template.gameObject.SetActive(false);
			foreach (Transform c in transform) {
				// Instantiate adds "(Clone)" to copies, so this removes only generated rows and
				// keeps the template.
				if(c.name.Contains("Clone")){
					Destroy(c.gameObject);
				}
			}
			// Active while cloning so copies start visible, then hidden again after the loop.
			template.gameObject.SetActive(true);

			foreach(Batter b in batting.batters) {
				BatterCardScoreboard row = Instantiate(template);
				// The two not-out batters show "not out". Others who faced a ball show "c X b Y"
				// if caught, otherwise " b Y". Score appears as "runs (balls)".
				row.SetPlayer(b.GetName(false, 0) + " " + b.GetName(false, 1).ToUpper(),(batting.batters[batting.notOut[0]] == b || batting.batters[batting.notOut[1]] == b)? "not out" : ((b.ballsFaced > 0)?((b.howOut == WicketType.Caught)?"c " +  b.secondaryWicketTaker.PrefName():string.Empty) + " b " + b.wicketTaker.PrefName():string.Empty),( b.ballsFaced > 0 || batting.batters[batting.notOut[0]] == b || batting.batters[batting.notOut[1]] == b )?b.GetScore() +  " (" + b.ballsFaced  + ")":string.Empty, (count+1).ToString());
				if(batting.batters[batting.notOut[0]] == b || batting.batters[batting.notOut[1]] == b) {
					row.GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
				}
				row.transform.SetParent(transform);
				row.transform.localScale = Vector3.one;
				// Keeps x and y and forces z to 1.
				row.GetComponent<RectTransform>().localPosition = new Vector3(row.GetComponent<RectTransform>().localPosition.x, row.GetComponent<RectTransform>().localPosition.y, 1);
				count++;
			}
			template.gameObject.SetActive(false);
	}
}
