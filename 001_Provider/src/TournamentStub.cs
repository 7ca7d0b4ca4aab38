/*
 * Scene component exposing a TournamentPool for editing in the Inspector.
 */
using UnityEngine;

public class TournamentStub : MonoBehaviour {

	public TournamentPool pool;
}
