/*
 * Shows its first child at Start and deactivates the whole object after waitFrames frames, 12 by
 * default; FinishedLoad hides it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadSceneOverlay : MonoBehaviour
{
    public int waitFrames = 12;

    void Start()
    {
        transform.GetChild(0).gameObject.SetActive(true);
    }

    void Update()
    {
        waitFrames--;
        if (waitFrames <= 0)
        {
            gameObject.SetActive(false);
        }
    }

    void FinishedLoad()
    {
        gameObject.SetActive(false);
    }
}
