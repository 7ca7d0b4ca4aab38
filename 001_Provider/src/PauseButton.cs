/*
 * Toggles pause from a named input button or a left click on this object's own collider. It
 * switches the menu objects, global audio and the TimeEvolutionManager together. A pause button
 * hides itself and shows menuButton. A resume button shows menuButton and hides those buttons' own
 * menu lists, so a pause button comes back without its menu. When time is already in the other
 * state, only time.playerPaused is set.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {

    public Camera cam;
    public GameObject[] menuButton;
    public GameObject[] hideThese;
    public GameObject[] showThese;

    public string activatedByButton = "Pause";
    public bool isResumeButton;

    public TimeEvolutionManager time;

	// Use this for initialization
	void Awake () {
        // AudioListener.pause is global, so clearing it here keeps a pause from an earlier scene
        // from muting this one.
        AudioListener.pause = false;
	}
	
	// Update is called once per frame
	void Update () {

        if (activatedByButton.Length > 0)
            if (Input.GetButtonDown(activatedByButton))
                ButtonPressed();
        
        if (cam != null)
        {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            // Only the nearest collider under the cursor counts, so anything in front of this
            // object blocks the click.
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform == transform)
                {
                    if (Input.GetMouseButtonDown(0))
                        ButtonPressed();
                }
            }
        }
	}
    public void ButtonPressed()
    {
        if (!isResumeButton)
        {
            if (time.isRunning)
            {
                foreach (GameObject g in menuButton)
                    g.SetActive(true);
                gameObject.SetActive(false);
                AudioListener.pause = true;

                time.Pause();
            }
            else
                time.playerPaused = true;
        }
        else
        {
            if (!time.isRunning)
            {
                foreach (GameObject g in menuButton)
                {
                    g.SetActive(true);
                    if (g.GetComponent<PauseButton>())
                        foreach (GameObject g1 in g.GetComponent<PauseButton>().menuButton)
                            g1.SetActive(false);

                }

                AudioListener.pause = false;

                time.Unpause();
            }
            else
                time.playerPaused = false;
        }

        // These run on every press, whichever branch was taken; null entries are skipped.
        foreach (GameObject g in showThese)
            if (g != null)
                g.SetActive(true);
        foreach (GameObject g in hideThese)
            if (g != null)
                g.SetActive(false);
    }
}
