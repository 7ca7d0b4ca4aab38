/*
 * Polls each frame until the achievements list exists, then writes each entry's name, description
 * and completion (scaled by 100, shown as a percentage) and disables itself. A null list or an
 * empty list gets an error message instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetAchievements : MonoBehaviour {

    public Text text;

	void Update () {
	
		 if(PlayerData.ach.achievements != null)
        {
            text.text = string.Empty;
            
            foreach(AchievementInfo ai in PlayerData.ach.achievements)
            {
                text.text += ai.achievementName + ": " + ai.description + ", status: " + (ai.completion*100) + "%\n";
            }

            if(text.text == string.Empty)
            {
                text.text = "NO ACHIEVEMENTS SAVED\n ERROR IN CODE? ERROR: achievements list exists but empty";
            }

            this.enabled = false;
        }

        else
        {
            text.text = "NO ACHIEVEMENTS SAVED\n ERROR IN CODE? ERROR: achievements list = null";
        }
	}
}
