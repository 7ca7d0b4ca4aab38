/*
 * Counts length down by frame time and, once it reaches zero, loads sceneName either directly or
 * through the "loading" scene with LoadingScreen.levelName set. An empty sceneName loads whatever
 * LoadingScreen.levelName already holds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GoSceneAfterDelay : MonoBehaviour {

    public string sceneName;
    public bool setLoadingLevelToo;

    public float length = 5.0f;


    void Update()
    {
        length -= Time.deltaTime;

		if(length <= 0)
		{
            if (sceneName.Length > 0)
            {
                if (setLoadingLevelToo)
                {
                    LoadingScreen.levelName = sceneName;
                    SceneManager.LoadScene("loading");
                }

                else
                    SceneManager.LoadScene(sceneName);
            }

            else
            {
                Application.LoadLevel(LoadingScreen.levelName);
            }
		}
    }

}
