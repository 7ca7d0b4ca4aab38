/*
 * Gives teamChoose a random team from options when the object starts.
 */
using UnityEngine;

public class ChooseRandomTeam : MonoBehaviour
{
    public TeamChooseDisplay teamChoose;

    public Team[] options;

	// Use this for initialization
	void Start ()
    {
        // The int overload of Random.Range excludes its upper bound, so every index in options can
        // be chosen.
        teamChoose.team = options[Random.Range(0, options.Length)];
	}
	
}
