using UnityEngine;

/// <summary>
/// Shows the current level, or the one after it, once XP data and the level table exist, then stops.
/// </summary>
public class GetLevelDisplay : MonoBehaviour {

    public bool useNextLevelInstead;

	void Update () {
	
		if(PlayerData.xpa != null && PlayerData.level.loaded)
        {
            if(!useNextLevelInstead)
                GetComponent<UnityEngine.UI.Text>().text = "" + PlayerData.level.GetLevelForXP(PlayerData.xpa.GetXP());
            else
                GetComponent<UnityEngine.UI.Text>().text = "" + (PlayerData.level.GetLevelForXP(PlayerData.xpa.GetXP()) + 1);

            this.enabled = false;
        }
	}
}
