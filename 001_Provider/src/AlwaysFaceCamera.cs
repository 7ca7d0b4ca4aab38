/*
 * Each frame either turns the object's forward axis toward the main camera or holds a fixed
 * rotation from Euler angles, by default 30 degrees about X.
 */
using UnityEngine;

public class AlwaysFaceCamera : MonoBehaviour {

    public bool faceCamera = true;
    public Vector3 orFaceThisWay = new Vector3(30, 0, 0);
    
	void Update ()
    {
        // Always look at the camera
        if (faceCamera)
        {
            transform.LookAt(Camera.main.transform.position);
        }
        else
        {
            transform.rotation = Quaternion.Euler(orFaceThisWay);
        }
      
    }
}
