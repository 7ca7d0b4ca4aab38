/*
 * Keeps the renderer hidden for waitTime seconds after Start, counting down by frame time, then
 * shows it; with waitTime 0 it appears on the first Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class HideRendererForSeconds : MonoBehaviour
{
    public float waitTime;
    float waiting;

    void Start()
    {
        waiting = waitTime;
        this.GetComponent<Renderer>().enabled = false;
    }

    void Update()
    {
        if (waiting <= 0)
        {
            this.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            waiting -= Time.deltaTime;
        }
    }
}
