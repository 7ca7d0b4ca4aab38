using System;
using UnityEngine;


[Serializable]
public class CricketPlayer 
{
	protected int teamIndex;
	public TeamInfo myTeam;
	
	public Cricketer myCricketer;
    
	public Cricketer GetCricketer()
	{
		return myCricketer;
	}
	
    public string GetName(bool lastName=true, int ind = 1)
    {
        if(lastName)
            return myCricketer.PrefName();
        else
        {
            if(ind == 1)
                return myCricketer.lastName;
            return myCricketer.firstName;
        }
    }
}
