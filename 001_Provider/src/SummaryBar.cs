/*
 * Shows short match messages as 3D text panels: runs, boundaries, wickets, wides, a new over,
 * milestones and a new batter. DisplayText turns on the panel for one type, fills its text and
 * starts a countdown. DisplayTexts fills several lines inside the shared summaryParent panel.
 * While isShowing is set, Update lowers showTime each frame, and at zero it hides summaryParent
 * and the panel for currentType. Reset hides everything and is called from Start.
 */
using UnityEngine;

public class SummaryBar : MonoBehaviour
{
	//This is on the SummaryBar gameObject.
	public TextMesh summaryText;
	public GameObject summaryParent;
	public GameObject summaryParent_Boundaries;
	public GameObject summaryParent_Runs;
	public GameObject summaryParent_Wickets;
	public GameObject summaryParent_Wides;
	public GameObject summaryParent_NewOver;
	public GameObject summaryParent_Celebrate;
	public GameObject summaryParent_NewBatter;

	public TextMesh text_Boundaries;
	public TextMesh text_Runs;
	public TextMesh text_Celebrate;

	public TextMesh[] summaryTexts;

	public GameObject hideSummaryButton;
	
	public bool isShowing;
	public float showDuration = 3f;
	string showText = string.Empty;
	
	/// <summary>
	/// Seconds left before hiding; -1 means no countdown is running.
	/// </summary>
	float showTime = -1f;

	public SummaryType currentType;

	/// <summary>
	/// currentType decides which panel Update hides on timeout; DisplayText sets it.
	/// </summary>
	public enum SummaryType {None, Wicket, Runs, Boundaries, Wides, NewOver, Century, HalfCentury, NewBatter}

	void Start ()
	{
		Reset ();
	}

	public void Reset ()
	{
		showTime = -1;
		isShowing = false;
		if (summaryParent != null)
			summaryParent.SetActive (false);
		if (summaryParent_Boundaries != null)
			summaryParent_Boundaries.SetActive (false);
		if (summaryParent_Runs != null)
			summaryParent_Runs.SetActive (false);
		if (summaryParent_Wickets != null)
			summaryParent_Wickets.SetActive (false);
		if (summaryParent_Wides != null)
			summaryParent_Wides.SetActive (false);
		if (summaryParent_NewOver != null)
			summaryParent_NewOver.SetActive (false);
		if (summaryParent_Celebrate != null)
			summaryParent_Celebrate.SetActive (false);
		if (summaryParent_NewBatter != null)
			summaryParent_NewBatter.SetActive (false);

		if (hideSummaryButton != null)
			hideSummaryButton.SetActive (false);
	}

	/// <summary>
	/// Unlike Reset, this method uses the panel for the given type without a null check. Runs,
	/// Boundaries, Wicket and Wides do not hide earlier panels, and Update later hides only the
	/// latest type's panel. None shows just summaryText.
	/// </summary>
	public void DisplayText (string text, SummaryType type)
	{
		showText = text;
		currentType = type;
		switch (type)
		{
		case SummaryType.Boundaries :
			summaryParent_Boundaries.SetActive (true);
			text_Boundaries.text = showText;
			break;
		case SummaryType.Runs :
			summaryParent_Runs.SetActive (true);
			text_Runs.text = showText;
			break;
		case SummaryType.Wicket :
			summaryParent_Wickets.SetActive (true);
			break;
		case SummaryType.Wides :
			summaryParent_Wides.SetActive (true);
			break;
		case SummaryType.NewOver :
			summaryParent_Boundaries.SetActive (false);
			summaryParent_Runs.SetActive (false);
			summaryParent_Wides.SetActive (false);
			summaryParent_NewOver.SetActive (true);
			break;
		case SummaryType.Century :
			summaryParent_Boundaries.SetActive (false);
			summaryParent_Runs.SetActive (false);
			summaryParent_Celebrate.SetActive (true);
			text_Celebrate.text = "Century";
			break;
		case SummaryType.HalfCentury :
			summaryParent_Boundaries.SetActive (false);
			summaryParent_Runs.SetActive (false);
			summaryParent_Celebrate.SetActive (true);
			text_Celebrate.text = "Half-Century";
			break;
		// NewBatter clears the runs, boundary and celebration panels before showing its own.
		case SummaryType.NewBatter :
			summaryParent_Boundaries.SetActive (false);
			summaryParent_Runs.SetActive (false);
			summaryParent_Celebrate.SetActive (false);
			summaryParent_NewBatter.SetActive (true);
			break;
		}

		isShowing = true;

		if (summaryText != null)
		{
			summaryText.text = showText;
		}
			
		
		if (hideSummaryButton != null)
			hideSummaryButton.SetActive (true);
		
		// Every call restarts the full duration, 3 seconds by default, even if a message is still
		// showing.
		showTime = showDuration;
	}

	/// <summary>
	/// Writes only as many lines as both arrays allow, so 4 texts with 3 meshes writes 3. A
	/// duration of -1 means showDuration. currentType is left unchanged, so the timeout also hides
	/// the panel of the last DisplayText type.
	/// </summary>
	public void DisplayTexts (string[] texts, float duration = -1)
	{
		for (int i=0; i<Mathf.Min (texts.Length, summaryTexts.Length); i++)
			summaryTexts [i].text = texts [i];

		isShowing = true;
		if (summaryParent != null)
			summaryParent.SetActive (true);

		if (duration == -1)
			showTime = showDuration;
		else
			showTime = duration;
	}

	void Update ()
	{
		if (isShowing) {
			// The hiding happens once; with isShowing false, Update then does nothing until
			// another Display call.
			if (showTime <= 0) {
				isShowing = false;
				
				if (summaryParent != null)
					summaryParent.SetActive (false);

				switch (currentType)
				{
				case SummaryType.Boundaries :
					summaryParent_Boundaries.SetActive (false);
					break;
				case SummaryType.Runs :
					summaryParent_Runs.SetActive (false);
					break;
				case SummaryType.Wicket :
					summaryParent_Wickets.SetActive (false);
					break;
				case SummaryType.Wides :
					summaryParent_Wides.SetActive (false);
					break;
				case SummaryType.NewOver :
					summaryParent_NewOver.SetActive (false);
					break;
				case SummaryType.HalfCentury :
					summaryParent_Celebrate.SetActive (false);
					break;
				case SummaryType.Century :
					summaryParent_Celebrate.SetActive (false);
					break;
				case SummaryType.NewBatter :
					summaryParent_NewBatter.SetActive (false);
					break;
				}
			} else
				showTime -= Time.deltaTime;
		}
	}
}
