/*
 * Shows and cycles a three-step graphics setting stored in PlayerPrefs under "graphics". Options
 * 0, 1 and 2 map to quality levels 0, 2 and 4, labelled Low, Med and High. Start applies the saved
 * choice, and Update steps it on when this object is clicked.
 */
using UnityEngine;

public class ToggleGraphics : MonoBehaviour {

    public int currentOption;
    public TextMesh text;

	// Use this for initialization
	void Start () {
        // On first run 0 is stored. A stored value outside 0 to 2 matches no case and leaves both
        // label and quality level unchanged.
        if (PlayerPrefs.HasKey("graphics"))
        {
            currentOption = PlayerPrefs.GetInt("graphics");
        }
        else
        {
            currentOption = 0;
            PlayerPrefs.SetInt("graphics", currentOption);
        }
        switch (currentOption)
        {
            case 0:
                text.text = "Low";
                QualitySettings.SetQualityLevel(0);
                break;
            case 1:
                text.text = "Med";
                QualitySettings.SetQualityLevel(2);
                break;
            case 2:
                text.text = "High";
                QualitySettings.SetQualityLevel(4);
                break;
        }
	}
	
	// Update is called once per frame
	void Update () {
        // A ray is cast from the main camera through the mouse every frame. A click counts only
        // when the nearest hit is this object's own collider, so the object needs a collider and a
        // camera tagged MainCamera must exist.
        Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        if (Physics.Raycast(r, out hit))
        {
            if (hit.transform == transform)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    currentOption++;
                    // Wraps around, so from High (2) the next click gives Low (0).
                    currentOption = currentOption % 3;
                    switch (currentOption)
                    {
                        case 0:
                            QualitySettings.SetQualityLevel(0);
                            text.text = "Low";
                            break;
                        case 1:
                            QualitySettings.SetQualityLevel(2);
                            text.text = "Med";
                            break;
                        case 2:
                            QualitySettings.SetQualityLevel(4);
                            text.text = "High";
                            break;
                    }
                    // Each change is saved at once, so Start restores it next time.
                    PlayerPrefs.SetInt("graphics", currentOption);
                }
            }
        }
	
	}
}
