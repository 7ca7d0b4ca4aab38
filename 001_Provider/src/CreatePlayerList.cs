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
				Button t = Instantiate(templateText);
				
				t.GetComponentsInChildren<Text>()[0].text = c.firstName + " " + c.lastName;
				t.GetComponentsInChildren<Text>()[1].text = c.GetBattingOvr() + string.Empty;
				t.GetComponentsInChildren<Text>()[1].color = Cricketer.GetStatColor( c.GetBattingOvr() );
				t.GetComponentsInChildren<Text>()[2].text = "#" + c.kitNumber;
				t.transform.SetParent(transform);
                t.transform.Translate(new Vector3(0, 0, templateText.transform.position.z - t.transform.position.z));
				t.transform.localScale = Vector3.one;
				
				GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x, t.GetComponent<RectTransform>().rect.yMax);
				
				t.name = "Cricketer_" + c.id;
			}
			templateText.gameObject.SetActive(false);
		}
	}
	
	public void SetListFilter(string filter)
	{
		typeOfList = "Players_" + filter;
		mustUpdateFilter = true;
		Filter();
	}
}
