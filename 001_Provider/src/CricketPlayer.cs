/*
 * Pairs a team with one cricketer and returns that cricketer's name in preferred, last or first
 * form.
 */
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
	
    /// <summary>
    /// With preferred false, part 1 returns the last name and any other part the first name.
    /// </summary>
    public string GetName(bool preferred=true, int part = 1)
    {
        if(preferred)
            return myCricketer.PrefName();
        else
        {
            if(part == 1)
                return myCricketer.lastName;
            return myCricketer.firstName;
        }
    }
}
