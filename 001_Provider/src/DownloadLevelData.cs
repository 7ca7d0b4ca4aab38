/*
 * Marks the level data as unloaded and fetches a level table from url, falling back to the bundled
 * dataFile on a request error. It then passes the table's lines to PlayerData.level.
 */
using UnityEngine;
using System.Collections;

public class DownloadLevelData : MonoBehaviour 
{
	public TextAsset dataFile;
	
	public string url = "http://www.game-data.example/temp/leveling.csv";
	
	void Awake()
	{
		PlayerData.level.loaded = false;
		StartCoroutine(GetTextFromWWW());
	}
	
	IEnumerator GetTextFromWWW()
	{
		WWW www = new WWW(url);
		
		yield return www;
		
		string levelTable = null;
		if(www.error != null)
			levelTable = dataFile.text;
		else
			levelTable = www.text;
		PlayerData.level.DownloadFromFile( levelTable.Split('\n'));
	}
}
