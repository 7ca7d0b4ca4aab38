/*
 * Points the OnClickGoScene at otherwiseScene only when the "playedTutorial" pref is exactly 1.
 * When the pref is missing or holds any other value, it points at tutorialScene. It then triggers
 * the scene change.
 */
using UnityEngine;

public class GoTutorialInstead : MonoBehaviour {

    public string tutorialScene;
    public string otherwiseScene;
    public OnClickGoScene goSceneScript;

    public void Trigger()
    {
        if (PlayerPrefs.HasKey("playedTutorial"))
        {
            if (PlayerPrefs.GetInt("playedTutorial") == 1)
            {
                goSceneScript.sceneName = otherwiseScene;
            }

            else
            {
                goSceneScript.sceneName = tutorialScene;
            }
        }
        else
        {
            goSceneScript.sceneName = tutorialScene;
        }

        goSceneScript.Trigger();
    }
}
