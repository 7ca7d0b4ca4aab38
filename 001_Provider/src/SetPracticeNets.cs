using UnityEngine;

/// <summary>
/// Empty placeholder component.
/// </summary>
public class SetPracticeNets : MonoBehaviour {

	void Start () {

	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
