/*
 * Loads the scene named in sceneName whenever Trigger is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OnClickGoScene : MonoBehaviour
{
	public string sceneName;

	public void Trigger()
	{
		SceneManager.LoadScene(sceneName);
	}
}
