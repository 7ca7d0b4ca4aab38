/*
 * Drives a vertical menu from controller input: the stick or D-pad moves a highlighted index
 * through items, wrapping at both ends, and Confirm fires the OnClickGoScene, PauseButton and
 * TriggerScript components on the highlighted item. The highlighted item gets an enlarged target
 * scale, and optionally a different background material and a visible context object. Start
 * records the base scales and first targets, which Update and Movement rely on.
 */
using UnityEngine;

public class MenuSelect : MonoBehaviour
{

    public int indexValue;
    public GameObject[] items;
    public GameObject[] itemContext;
    public bool useBackgroundPlaneColour;
    public Material[] onOffMaterials;

    /// <summary>
    /// Each item's scale as captured in Start; targets are built from these, so repeated
    /// highlighting never compounds the enlargement.
    /// </summary>
    Vector3[] scaleSizeStart;
    public float scaleAmount = 1.35f;

    /// <summary>
    /// Per-item target scale that Update eases toward each frame; written only by SetShowHideScale.
    /// </summary>
    Vector3[] scaleSize;

    /// <summary>
    /// -1 means the next push acts at once; 0 means a push was read and the repeat delay applies.
    /// </summary>
    int	stickState = -1;
    int movementVal;

    float stickDelay = 0.7f;
    float stickDelayCur;



    void Start()
    {
        scaleSize = new Vector3[items.Length];
        scaleSizeStart = new Vector3[items.Length];

        for (int x = 0; x < items.Length; x++)
        {
            scaleSizeStart[x] = items[x].transform.localScale;
            // Runs after scaleSizeStart[x] is filled, because SetShowHideScale reads it; the item
            // at the starting indexValue gets the enlarged target.
            SetShowHideScale(x);
        }
    }



    void Update()
    {
        int absMov = 0;

        //Keep scale size
        for (int i = 0; i < items.Length; i++)
        {
            // Closes half the gap to the target each frame, so the scale settles within a few
            // frames.
            items[i].transform.localScale = Vector3.Lerp(items[i].transform.localScale, scaleSize[i], 0.5f);
        }



        #region CLICK

        if (Input.GetButtonUp("Confirm"))
        {
            // GetComponents serves as a presence check; only the first OnClickGoScene or
            // PauseButton is invoked, while every TriggerScript on the item is.
            if (items[indexValue].GetComponents<OnClickGoScene>().Length > 0)
            {
                items[indexValue].GetComponent<OnClickGoScene>().Trigger();
            }
            if (items[indexValue].GetComponents<PauseButton>().Length > 0)
            {
                items[indexValue].GetComponent<PauseButton>().ButtonPressed();
            }

            if (items[indexValue].GetComponents<TriggerScript>().Length > 0)
            {
                TriggerScript[] triggerScript = items[indexValue].GetComponents<TriggerScript>();
                for (int triggerIndex = 0; triggerIndex < triggerScript.Length; triggerIndex ++)
                {
                    triggerScript[triggerIndex].Trigger();
                }
            }


            Debug.Log("Trigger " + items[indexValue].GetComponents<TriggerScript>().Length + " scripts");
        }

        #endregion



        #region STICK MOVEMENT

        // stickState of -1 means the stick was released, so the first push acts at once; a held stick
        // repeats every stickDelay seconds.
        if (stickState == -1 || stickDelayCur <= 0)
        {
            // A positive axis, meaning up, lowers the index and moves toward the top of the list.
            if (Input.GetAxis("Vertical") > 0 || Input.GetAxis("Dpad_V") > 0)
            {
                movementVal = -1;
                Movement();

            }
            else if (Input.GetAxis("Vertical") < 0 || Input.GetAxis("Dpad_V") < 0)
            {
                movementVal = 1;
                Movement();
            }

            stickDelayCur = stickDelay;
            // absMov is always 0, so after any read stickState stays 0 until every axis is centred
            // again.
            stickState = absMov;
        }
        else
        {
            // Counts down only while the stick stays held after a read; at zero the held direction
            // repeats.
            stickDelayCur -= Time.deltaTime;
        }


        //Reset Stick
        if (stickState == absMov && Input.GetAxis("Vertical") == 0 && Input.GetAxis("Dpad_V") == 0)
        {
            // Once both axes are centred, clearing the delay lets the next push act on that same
            // frame.
            stickDelayCur = 0;
            stickState = -1;
        }

        #endregion
    }


    void Movement()
    {
        indexValue += movementVal;
        // Wraps the index into the range 0 to items.Length - 1 in both directions.
        indexValue = nfmod(indexValue, items.Length);

        // Steps over one inactive item in the same direction; only one extra step is taken.
        if (!items[indexValue].gameObject.activeSelf)
        {
            indexValue += movementVal;
            indexValue = nfmod(indexValue, items.Length);
        }

        for (int i = 0; i < items.Length; i++)
        {
            SetShowHideScale(i);
            items[i].transform.localScale = Vector3.Lerp(items[i].transform.localScale, scaleSize[i], 0.099999994f);
        }
        // Update sets stickState to absMov right after Movement returns, so this value does not
        // last.
        stickState = -1;
    }


    void SetShowHideScale(int i)
    {
        if (i == indexValue)
        {
            scaleSize[i] = scaleSizeStart[i] * scaleAmount;

            if (useBackgroundPlaneColour)
            {
                // The item's first child must carry a Renderer; onOffMaterials[1] marks the
                // selected item and onOffMaterials[0] the others.
                items[i].transform.GetChild(0).GetComponent<Renderer>().sharedMaterial = onOffMaterials[1];
            }
            if (itemContext.Length > 0)
            {
                // itemContext is optional; when it is non-empty it needs an entry for each item,
                // and null entries are skipped.
                if (itemContext[i])
                {
                    itemContext[i].GetComponent<Renderer>().enabled = true;
                }
            }
        }
        else
        {
            scaleSize[i] = scaleSizeStart[i];

            if (useBackgroundPlaneColour)
            {
                items[i].transform.GetChild(0).GetComponent<Renderer>().sharedMaterial = onOffMaterials[0];
            }
            if (itemContext.Length > 0)
            {
                if (itemContext[i])
                {
                    itemContext[i].GetComponent<Renderer>().enabled = false;
                }
            }
        }
    }


    int nfmod(float a, float b)
    {
        // Floored modulo, so negative input wraps to a non-negative result: a = -1 and b = 4 gives
        // -1 - 4 * (-1) = 3.
        return (int)(a - b * Mathf.Floor(a / b));
    }

    /// <summary>
    /// Same floored modulo as nfmod, but public and static, so it can be called without an
    /// instance.
    /// </summary>
    public static int Mod(float a, float b)
    {
        return (int)(a - b * Mathf.Floor(a / b));
    }

}
