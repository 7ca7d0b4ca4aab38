/*
 * Holds one player's identity, batting and bowling ratings, and derives display names, overall
 * ratings and a rating colour from them. GetBattingOvr and GetBowlingOvr average skill fields with
 * integer division. GetStatColor maps such a rating to the colour band that the player list uses.
 */
using System;
using UnityEngine;


[Serializable]
public class Cricketer  
{
    public int id;
    public string firstName; // name1
    public string lastName; // name2
    public int kitNumber;
    public string nationality;
    /// <summary>
    /// PrefName returns lastName when this is 1 and firstName for any other value.
    /// </summary>
    public int preferredName = 0; // first name / lastName
    
    // percentage from 0 to 100
    public int bat_skillShotPower;
    public int bat_skillShotTiming;
    public int bat_skillComposure;
    public int bat_skillAggression;
    
	public bool bat_RightHanded = true;
	public bool bat_LeftHanded = true;
	
    public BowlerType bowl_Type;
    public int bowl_Skill;
    public int bowl_Accuracy;
    public int bowl_Speed;
    
    
    public bool bowl_RightHanded = true;
    
    public Cricketer() { }
    
    /// <summary>
    /// Leaves bat_LeftHanded at its default of true; bat_RightHanded takes the last argument.
    /// </summary>
    public Cricketer(int _id, string _first, string _last, int kitNo, int _pName, string _nation, int _shotPwr, int _shotTiming, int _shotComp, int _shotAggro, int _bowlSpeed, int _bowlSkill, int _bowlAccuracy, BowlerType _bowlType, bool _bowlRightHanded, bool _batRightHanded)
    {
        id = _id;
        firstName = _first;
        lastName = _last;
        kitNumber = kitNo;
        nationality = _nation;
        preferredName = _pName;
        
        bat_skillShotPower = _shotPwr;
        bat_skillShotTiming = _shotTiming;
        bat_skillComposure = _shotComp;
        bat_skillAggression = _shotAggro;
        
        bowl_Type = _bowlType;
        bowl_Skill = _bowlSkill;
        bowl_Accuracy = _bowlAccuracy;
        bowl_Speed = _bowlSpeed;

        bowl_RightHanded = _bowlRightHanded;
        bat_RightHanded = _batRightHanded;
    }
    
    public string PrefName()
    {
        return preferredName == 1 ? lastName : firstName;
    }
	
	public string FullName()
	{
		return firstName + " " + lastName;
	}
    
    public int GetBattingOvr()
    {
        // Integer division runs before FloorToInt, so 80, 75 and 71 sum to 226 and give 75.
        return Mathf.FloorToInt( (bat_skillComposure + bat_skillShotPower + bat_skillShotTiming) / 3 );
    }

    public int GetBowlingOvr()
    {
        // Ignores bowl_Speed; for example skill 81 and accuracy 78 give 159 / 2 = 79.
        return Mathf.FloorToInt( (bowl_Skill + bowl_Accuracy) / 2 );
    }
    
    public static Color GetStatColor(int stat=100)
    {
		Color c = Color.grey;
		
		// The bounds are strict, so 90 falls in the next band down. Below 71, every channel of
		// red, alpha included, is scaled by stat/70, so 35 halves them.
		if(stat > 90)
            c = new Color(0.05f, 0.5f, 0.05f);
        else if(stat > 85)
            c = (Color.green + Color.yellow) * 0.55f;
        else if(stat > 80)
            c = new Color(1, 0.84f, 0.1f);
        else if(stat > 70)
            c = new Color(1, 0.54f, 0.1f);
        else
            c = Color.red * (stat / 70f);
		return c;
    }
    
    public override string ToString()
    {
        return FullName() + " // " + GetBattingOvr() + " // " + GetBowlingOvr();
    }
    
    public static explicit operator string(Cricketer c)
    {
        return c.ToString();
    }
}
