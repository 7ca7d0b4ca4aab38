/*
 * Colors a percentage label once, after a short frame countdown, by parsing its number and picking
 * a color band.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetColorPercentage : MonoBehaviour {

    public Text txt;
    public int wait = 3;

    void Awake()
    {
        wait = 3;
    }

    void Update()
    {
        if (wait == 0)
        {
            Color c = Color.grey;
            string text = txt.text.TrimEnd(new char[] { '%' });


            // Text must be a whole number once trailing percent signs are removed, or int.Parse
            // throws.
            int percent = int.Parse(text);
            if (percent > 90)
            {
                c = new Color(0.05f, 0.5f, 0.05f);
            }
            else if (percent > 85)
            {
                c = (Color.green + Color.yellow) * 0.55f;
            }
            else if (percent > 80)
            {
                c = new Color(1f, 0.54f, 0.1f);
            }
            else if (percent > 70)
            {
                c = new Color(1f, 0.84f, 0.1f);
            }
            else
            {
                // At 70 or below, red is scaled and so is alpha: 50 gives full red, 30 about 0.71
                // of it.
                c = Color.red * ((percent + 20f) / 70f);
            }
            txt.color = c;
            wait = -1;
        }
        else if(wait > 0)
        {
            wait--;
        }
    }
}
