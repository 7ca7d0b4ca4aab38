/*
 * Timed text panel driven from outside: Begin shows the parent for showTime seconds, and each Tick
 * counts down. Tick calls Finish once the time is used up or the parent is inactive.
 */
using UnityEngine;

public class SummaryBarObject : MonoBehaviour {

	public GameObject parent;
	public TextMesh[] textMesh;
	public float showTime = 5f;
	public float currentTime = -1f;

	public void SetText (string _text, int _index = 0)
	{
		if (textMesh.Length > _index)
			textMesh [_index].text = _text;
	}

	public void Tick ()
	{
		if (currentTime > 0 && parent.activeInHierarchy) {
			currentTime -= Time.deltaTime;
		} else
			Finish ();
	}

	public void Begin ()
	{
		currentTime = showTime;
		parent.SetActive (true);
	}

	public void Finish ()
	{
		currentTime = -1;
		parent.SetActive (false);
	}

	public bool Alive ()
	{
		return parent.activeInHierarchy;
	}
}
