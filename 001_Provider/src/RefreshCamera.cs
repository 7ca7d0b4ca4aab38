using UnityEngine;

public class RefreshCamera : MonoBehaviour 
{

    int wait;
	// Use this for initialization

    void OnEnable()
    {
        // The first child is hidden on the third Update after enabling and shown again on the
        // fourth, then this script turns itself off.
        wait = 3;
    }

	// Update is called once per frame
	void Update () 
    {
        if (wait == 0)
            transform.GetChild(0).gameObject.SetActive(false);
        else if (wait == -1)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            enabled = false;
        }

        wait--;
	}
}
