/*
 * On Awake, destroys active Button children other than the template, briefly activates the
 * template, and sorts PlayerData.ach.achievements in place by ascending completion.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIBigHittingMatchList : MonoBehaviour
{

    public Button templateText;

    void Awake()
    {
        Populate();
    }

    private void Populate()
    {
        foreach (Transform child in this.transform)
        {
            if (child.gameObject.activeSelf)
            {
                // Inactive children and the template itself are kept.
                if (child.GetComponent<Button>() && child.GetComponent<Button>() != this.templateText)
                {
                    GameObject.Destroy(child.gameObject);

                }
            }
        }
        templateText.gameObject.SetActive(true);

        // Sorts the shared list itself, not a copy, lowest completion first.
        PlayerData.ach.achievements.Sort((AchievementInfo x, AchievementInfo y) =>
                                         {
                                             return x.completion.CompareTo(y.completion);
                                         });

        templateText.gameObject.SetActive(false);
    }
}
