/*
 * At the lowest quality level, hides the renderer and shows it for a single frame at intervals.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideWhenQualityLow : MonoBehaviour
{
    public int lengthOfInterval = 120;
    public int intr = 5;

    void Start()
    {
    }

    void Update()
    {
        if (GetComponent<Renderer>().enabled && QualitySettings.GetQualityLevel() == 0 && intr < lengthOfInterval)
        {
            GetComponent<Renderer>().enabled = false;
        }
        else if (!GetComponent<Renderer>().enabled && intr > lengthOfInterval)
        {
            GetComponent<Renderer>().enabled = true;
            intr = 0;
        }

        // intr counts hidden frames. Starting from 5 it must pass 120, so the first gap is 116
        // frames and later ones 121. At higher quality levels, a hidden renderer comes back once
        // the count passes lengthOfInterval and then stays on.
        if (!GetComponent<Renderer>().enabled)
        {
            intr++;
        }
    }
}
