/*
 * Once team data has downloaded, shows the text form of PlayerData.statistics, or a prompt to play
 * when that text is empty, then disables itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetStatistics : MonoBehaviour {

    public Text text;

	void Update () {
	
        if(DownloadTeamsData.hasDownloadedData)
        {
            text.text = "NO STATISTICS RECORDED.\nPLAY A MATCH TO GET GOING!";

            if(PlayerData.statistics.ToString().Length > 0)
            {
                text.text = PlayerData.statistics.ToString();
            }
            this.enabled = false;
        }
         
	}
}
