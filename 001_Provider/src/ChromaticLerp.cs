/*
 * Each frame eases the Vignetting chromatic aberration back toward zero.
 */
using UnityEngine;

public class ChromaticLerp : MonoBehaviour {
    public float speed = 3f;

    public bool lerpOrNot = true;

	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // This is not a fixed-duration fade. At speed 3, each frame removes about 3 × deltaTime of
        // the remaining aberration, so it shrinks quickly and then levels off near zero.
        GetComponent<Vignetting>().chromaticAberration = Mathf.Lerp(GetComponent<Vignetting>().chromaticAberration, 0, speed * TimeEvolution.deltaTime);
	}
}
