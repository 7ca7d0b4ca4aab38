/*
 * Loads the scene named by its argument, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DoThis : MonoBehaviour 
{
    public void GoToScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
