/*
 * Rebuilds the sequence match list. It destroys the active circles left from before, except the
 * template, then clones the template for each match with its list index and the sequence's earned
 * stars, and widens the scroll content to fit.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_Subcontinent_MatchList : MonoBehaviour
{
	public SequenceMatchesData seq;
	public UI_Subcontinent_MatchCircle template;
	public RectTransform parentRect;


	public void Populate(SequenceMatchesData data)
	{

		seq = data;

		foreach (Transform child in this.transform) {
			if(child.gameObject.activeSelf)
			{
				// Inactive children and the template itself are kept.
				if(child.GetComponent<UI_Subcontinent_MatchCircle>() && child.GetComponent<UI_Subcontinent_MatchCircle>() != this.template)
				{
					GameObject.Destroy(child.gameObject);
				}
			}
		}

		// The template is active while cloning so the copies start active; it is hidden again at
		// the end.
		template.gameObject.SetActive (true);

		for (int i = 0; i < data.matches.Count; i++) {
			UI_Subcontinent_MatchCircle circle = Instantiate(template);
            StarredMatch m = data.matches[i];
			circle.name = "Match_" + m.id;
			
			circle.transform.SetParent(this.transform);
			// Sets z to 0 after reparenting and then resets the scale so each clone sits in the
			// parent's plane at normal size.
			circle.transform.localPosition = new Vector3(circle.transform.localPosition.x, circle.transform.localPosition.y, 0);
			circle.transform.localScale = Vector3.one;

			circle.SetMatch(i, m, data.starsEarned);
			// The width is the left padding plus (3 + i) cells and spacings; for example, 5
			// matches (i = 4) take 7 cell widths.
			if(i == data.matches.Count - 1)
			{
				// Resize the content to fit all objects once the last one is added
				this.parentRect.sizeDelta = new Vector2 (this.GetComponent<GridLayoutGroup> ().padding.left + ((3 + i) * (this.GetComponent<GridLayoutGroup> ().cellSize.x + this.GetComponent<GridLayoutGroup> ().spacing.x)), this.parentRect.sizeDelta.y);
				// Sets the content's x back to 0 once it is resized.
				parentRect.localPosition = new Vector3 (0, parentRect.localPosition.y, parentRect.localPosition.z);
			}

		}

		template.gameObject.SetActive (false);

	}
}
