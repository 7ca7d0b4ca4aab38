/*
 * Animates credits moving from one label to another: the second label starts at PlayerData.credits
 * minus the first, then the first counts down while the second counts up.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FillCRFromOneToAnother : MonoBehaviour {
	public Text first;
	public Text second;
	public int val1;
	public int val2;

	// Use this for initialization
	void Start () {
		// Reads the number before the first space, so "50 CR" gives 50.
		val1 = int.Parse (first.text.Split (' ') [0]);
		val2 = PlayerData.credits - val1;
		first.text = val1 + " CR";
		second.text = val2 + " CR";
		StartCoroutine (TickDownCR ());
	}
	IEnumerator TickDownCR () {
		yield return new WaitForSeconds (1.0f);
		for (int i = 0; i < val1; i++) {
			if (val2 < PlayerData.credits - 1) {
				val2 += 2;
			} else {
				val2 += 1;
			}
			val1 -= 1;
			first.text = val1 + " CR";
			second.text = val2 + " CR";
			yield return new WaitForSeconds (0.06f);
		}
		first.text = "Congratulations!";
		yield return new WaitForSeconds (0.3f);
		yield return null;
	}
}
