/*
 * Shows XP awards held in PlayerData.xpa.xp. It shows either every entry or only the entries whose
 * matchUnique equals the last entry's. When onlyTotalOfLastMatch is false, Awake clears the list's
 * children and starts a coroutine that clones templateText into one coloured row per entry, 0.2
 * seconds apart. When it is true, Awake sums amount, or crReward if getCRInstead is set, into a
 * single label. Both paths end by activating every inactive object in showAfterComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class XPAchievementListDisplay : MonoBehaviour {
	public bool onlyLastMatch = true;
	public string prefix=string.Empty;
	public int multiplier=1;
	public Image templateText;
	public bool showBothXPandCR;
	public bool onlyTotalOfLastMatch;
	public Text lastMatchTotalXP;
	public GameObject[] showAfterComplete;
	public bool getCRInstead;

	public void Awake(){
		
		if(!onlyTotalOfLastMatch){
			Debug.LogWarning("XP: Awake");
		
			// Hides every active child except the template, so only rows created now are visible.
			foreach(Transform t in transform){
				if(t.gameObject.activeSelf && templateText!=t.GetComponent<Image>()){
					t.gameObject.SetActive(false);
				}
			}
			
			templateText.gameObject.SetActive(false);
			Debug.LogWarning("XP: Start");
			StartCoroutine(GenerateXP());
		}else{
			int lastMatchXP=0;
			for(int i=0;i<PlayerData.xpa.xp.Count;i++){
				// Each entry is kept when onlyLastMatch is off, or when it shares the newest
				// entry's matchUnique. An empty list skips the loop, so the last index is never
				// read.
				if((!onlyLastMatch)||(onlyLastMatch && PlayerData.xpa.xp[i].matchUnique==PlayerData.xpa.xp[PlayerData.xpa.xp.Count-1].matchUnique)){
					if(getCRInstead){
						lastMatchXP+=PlayerData.xpa.xp[i].crReward;
					}else{
						lastMatchXP+=PlayerData.xpa.xp[i].amount;
					}
				}
			}
			
			if(getCRInstead){
				// For example, prefix "+", multiplier 2 and a total of 150 give "+300 CR".
				lastMatchTotalXP.text=prefix+(multiplier*lastMatchXP)+" CR";
			}else{
				lastMatchTotalXP.text=prefix+(multiplier*lastMatchXP)+" XP";
			}
			
			foreach(GameObject g in showAfterComplete){
				if(!g.activeSelf){
					g.SetActive(true);
				}
			}
		}
	}
	
	IEnumerator GenerateXP(){
		yield return StartCoroutine(ShowXPRows());
	
		yield return null;
	}

	IEnumerator ShowXPRows(){
		float curY=0;
		for(int i=0;i<PlayerData.xpa.xp.Count;i++){
			if((!onlyLastMatch)||(onlyLastMatch && PlayerData.xpa.xp[i].matchUnique==PlayerData.xpa.xp[PlayerData.xpa.xp.Count-1].matchUnique)){
				yield return new WaitForSeconds(.2f);
				// The template is switched on before cloning so the clone starts active, then
				// switched off again below.
				templateText.gameObject.SetActive(true);
				Image row = Instantiate(templateText);
				row.GetComponentsInChildren<Text>()[0].text = PlayerData.xpa.xp[i].reason;
				if(showBothXPandCR && PlayerData.xpa.xp[i].crReward>0){
					row.GetComponentsInChildren<Text>()[1].text = PlayerData.xpa.xp[i].amount + " XP  /  "+PlayerData.xpa.xp[i].crReward+" CR";
				}else{
					row.GetComponentsInChildren<Text>()[1].text = PlayerData.xpa.xp[i].amount + " XP";
				}
				
				// Colour tiers: for example, amount 300 fails >500 and passes >250, giving grey.
				// Amounts of 100 or less keep the template's colours.
				if(PlayerData.xpa.xp[i].amount>500){
					row.GetComponentInParent<Image>().color=new Color32(154,131,55,255);
					row.GetComponentsInChildren<Text>()[0].color=new Color32(211,150,0,255);
					row.GetComponentsInChildren<Text>()[1].color=new Color32(221,160,0,255);
				}else if(PlayerData.xpa.xp[i].amount>250){
					row.GetComponentInParent<Image>().color=new Color32(126,126,126,255);
					row.GetComponentsInChildren<Text>()[0].color=new Color32(178,178,178,255);
					row.GetComponentsInChildren<Text>()[1].color=new Color32(218,218,218,255);
				}else if(PlayerData.xpa.xp[i].amount>100){
					row.GetComponentInParent<Image>().color=new Color32(161,117,97,255);
					row.GetComponentsInChildren<Text>()[0].color=new Color32(99,51,24,255);
					row.GetComponentsInChildren<Text>()[1].color=new Color32(99,51,24,255);
				}
				row.transform.SetParent(transform);
				// Moves the row along z by the gap to the template's z.
				row.transform.Translate(new Vector3(0,0,templateText.transform.position.z-row.transform.position.z));
				row.transform.localScale=Vector3.one;				
				// Sets the container's top offset from the row rect's yMax.
				GetComponent<RectTransform>().offsetMax = new Vector2(GetComponent<RectTransform>().offsetMax.x,row.GetComponent<RectTransform>().rect.yMax);
				
				row.name=""+PlayerData.xpa.xp[i].matchUnique+"_"+PlayerData.xpa.xp[i].reason+"_"+PlayerData.xpa.xp[i].amount+"XP";
				templateText.gameObject.SetActive(false);
			}
		}
		
		// Runs after every matching row has been added.
		foreach(GameObject g in showAfterComplete){
			if(!g.activeSelf){
				g.SetActive(true);
			}
		}
	
		yield return null;
	}
}
