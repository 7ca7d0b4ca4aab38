/*
 * Rebuilds the achievement list under this object on Awake. Old active button entries are cleared,
 * then one copy of the template button is made for each achievement, sorted by completion. Each
 * copy shows the name, description and whole-number percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateAchievementBoxList : MonoBehaviour
{
    public Button templateText;

    void Awake()
    {
        Populate();
    }

    private void Populate()
    {
        // Inactive children and the template itself are kept; every other active child with a
        // Button is destroyed.
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                if (child.GetComponent<Button>() != null)
                {
                    if (child.GetComponent<Button>() != templateText)
                    {
                        Destroy(child.gameObject);
                    }
                }
            }
        }

        // The template is switched on before cloning so that the copies start active, and it is
        // hidden again at the end.
        templateText.gameObject.SetActive(true);

        // Sorts the shared PlayerData list in place, lowest completion first, so other code that
        // reads it later sees this order.
        PlayerData.ach.achievements.Sort((x, y) => { return x.completion.CompareTo(y.completion); });

        foreach (var ach in PlayerData.ach.achievements)
        {
            var entry = Instantiate(templateText);
            entry.name = "ACH_" + ach.achievementName;
            // SetParent keeps the world position, so the local z and the scale are reset to fit
            // the list.
            entry.transform.SetParent(transform);
            entry.transform.localPosition = new Vector3(entry.transform.localPosition.x, entry.transform.localPosition.y, 0);
            entry.transform.localScale = Vector3.one;

            entry.GetComponentsInChildren<Text>()[0].text = ach.achievementName;
            entry.GetComponentsInChildren<Text>()[1].text = ach.description;
            // The fraction is truncated, not rounded, so 0.456 shows as 45%. The template needs at
            // least three Text children, in the order name, description, percentage.
            entry.GetComponentsInChildren<Text>()[2].text = ((int)(ach.completion * 100)).ToString() + "%";
        }

        templateText.gameObject.SetActive(false);
    }
}
