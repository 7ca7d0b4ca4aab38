/*
 * Fills its own transform with one button per cricketer, cloned from a template button, for the
 * filter held in typeOfList. Start builds the list once; SetListFilter sets mustUpdateFilter so
 * that Filter first destroys the old clones. The template is switched off after each build, so the
 * cleanup loop skips it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CreatePlayerList : MonoBehaviour
{	
	public string typeOfList = "Players_All";
	
	public Button templateText;
	private bool mustUpdateFilter = false;
	
	void Start()
	{
		Filter();
	}
	
	
	void Filter()
	{
		if(typeOfList.StartsWith("Players_"))
		{
			if(mustUpdateFilter)
			{
				// Active Button children are the earlier clones; the template is inactive by now,
				// so it survives.
				foreach(Transform child in transform)
				{
					if(child.gameObject.activeSelf && child.GetComponent<Button>())
						Destroy(child.gameObject);
				}
				templateText.gameObject.SetActive(true);
				mustUpdateFilter = false;
			}

			// all / batters / allRounders / bowlers / wicketkeepers	- players
			List<Cricketer> cricketers = DownloadTeamsData.GetAllCricketers( typeOfList.Substring(8) );
			foreach(Cricketer c in cricketers)
			{
				Button entry = Instantiate(templateText);
				
				entry.GetComponentsInChildren<Text>()[0].text = c.firstName + " " + c.lastName;
				entry.GetComponentsInChildren<Text>()[1].text = c.GetBattingOvr() + string.Empty;
				entry.GetComponentsInChildren<Text>()[1].color = Cricketer.GetStatColor( c.GetBattingOvr() );
				entry.GetComponentsInChildren<Text>()[2].text = "#" + c.kitNumber;
				entry.transform.SetParent(transform);
                entry.transform.Translate(new Vector3(0, 0, templateText.transform.position.z - entry.transform.position.z));
				entry.transform.localScale = Vector3.one;
				
				GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, entry.GetComponent<RectTransform>().rect.yMax);
				
				entry.name = "Cricketer_" + c.id;
			}
			templateText.gameObject.SetActive(false);
		}
	}
	
	public void SetListFilter(string filter)
	{
		// For example "Bowlers" becomes "Players_Bowlers", and Filter strips the eight-character
		// prefix to pass "Bowlers" on.
		typeOfList = "Players_" + filter;
		mustUpdateFilter = true;
		Filter();
	}
}
