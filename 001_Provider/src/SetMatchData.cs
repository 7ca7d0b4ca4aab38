/*
 * Holds match settings as inspector fields; Start does nothing.
 */
using UnityEngine;

public class SetMatchData : MonoBehaviour {

	void Start () {
	}

    public int overs, chaseTarget, winBy;
    public Team chasingTeam, defendingTeam;
    public int chaseTargetWickets = 7;
}
