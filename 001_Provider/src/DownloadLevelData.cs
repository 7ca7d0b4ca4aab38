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
		
		string articles = null;
		if(www.error != null)
			articles = dataFile.text;
		else
			articles = www.text;
		PlayerData.level.DownloadFromFile( articles.Split(char.Parse("\n")));
	}
}
