/*
 * Scene component that holds a reference to one Team object.
 */
using UnityEngine;

public class TeamChooseDisplay : MonoBehaviour {

    public Team team;
	
}
