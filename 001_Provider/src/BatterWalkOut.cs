/*
 * Walks a batter model onto the field: Trigger places it at walkingStartPosition and writes the
 * preferred name (upper case) and kit number, then Update slides it each frame at speed units per
 * second and, when kitName is set, deactivates it once.
 */
using UnityEngine;

/// <summary>
/// This script controls the batter going out to bat during a mtach
/// 
/// </summary>

public class BatterWalkOut : MonoBehaviour
{
    public float speed = 0.5f;
    public Transform walkingStartPosition;
    public TextMesh kitName;
    public TextMesh kitNumber;


    /// <summary>
    /// Counts down by one per frame from 10, so the object hides on the 12th Update.
    /// </summary>
    int framesUntilHide = 10;
    bool hasHidden;

    public void Trigger(Batter b)
    {
        this.transform.position = walkingStartPosition.position;

        if (kitName) { kitName.text = b.GetCricketer().PrefName().ToUpper(); }
        if (kitNumber) { kitNumber.text = b.GetCricketer().kitNumber.ToString(); }
    }

    void Update()
    {
        this.transform.Translate(this.transform.right * -speed * Time.deltaTime);

        if (kitName) {
            if (!hasHidden && framesUntilHide < 0) {
                hasHidden = true;
                gameObject.SetActive(false);
            } else { framesUntilHide--; }
        }
    }
}
