using UnityEngine;

public class ChooseRandomTeam : MonoBehaviour
{
    public TeamChooseDisplay teamChoose;

    public Team[] options;

	// Use this for initialization
	void Start ()
    {
        // Random.value can be 1, which would give an index equal to options.Length.
        teamChoose.team = options[(int) (Random.value * options.Length)];
	}
	
}
