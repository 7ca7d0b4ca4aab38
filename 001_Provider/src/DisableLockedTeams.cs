using UnityEngine;

public class DisableLockedTeams : MonoBehaviour 
{
	public int teamID = 0;
	public TeamChooseDisplay displayTeam;
	public bool keepActiveIfLocked = true; // if false, team is hidden if locked
	int wait = 1;

	public void Start()
	{
		wait = 1;
	}
	
	/// <summary>
	/// wait drops from 1 to 0 every frame, so the check runs each frame.
	/// </summary>
	void Update () 
	{
		wait --;
		if(wait == 0)
		{
			wait = 1;
			if(displayTeam)
				teamID = displayTeam.team.info.ID;
			// A teamID of 0 or below leaves the active state unchanged.
			if(teamID > 0)
			{
				if(PlayerData.purchasedTeams.Contains(teamID) || PlayerData.unlockedTeams.Contains(teamID))
				{
					// Once this deactivates the object, Update stops running, so this script will
					// not re-show it.
					gameObject.SetActive(!keepActiveIfLocked);
				}
				else
				{
					// active state is  gameobject.activeself, this is not good enough since an object in the hierarchy may be OFF while this one is ACTIVE.

					gameObject.SetActive(keepActiveIfLocked);
				}
			}
		}
	}
}
