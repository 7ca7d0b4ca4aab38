/*
 * Turns the object each frame by amount times speed degrees per second, about its own axes.
 */
using UnityEngine;
using UnityEngine.UI;

public class KeepRotating : MonoBehaviour
{
    public Vector3 amount = Vector3.up;
    public float speed = 1;

    void Update()
    {
        transform.Rotate(amount * speed * Time.deltaTime);
    }
}
