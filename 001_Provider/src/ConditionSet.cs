/*
 * Condition pairs a ConditionType with a main and a secondary integer. ConditionSet keeps a list
 * of them together with a flag exposed as NeedToCompleteAll. Nothing here evaluates the
 * conditions.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Condition
{
    public enum ConditionType
    {
        WicketsLost,
        OversUp,
        BatterOut,       
        BowlerWickets,
        ChaseTarget,
        LastBalls,
        BeatOtherTeamScore,
        BallsLeft,
        PlayerScore,
        BallsTaken,
        PlayerBalls

    }
    
    public int value;
    public int secondaryValue;
    public ConditionType type = ConditionType.ChaseTarget;

    public Condition()
    { }

    /// <summary>
    /// secondaryValue defaults to 0 for types that need only one number.
    /// </summary>
    public Condition(ConditionType type, int value, int secondaryValue = 0)
    {
        this.type = type;
        this.value = value;
        this.secondaryValue = secondaryValue;
    }
}

[System.Serializable]
public class ConditionSet
{
    [SerializeField]
    List<Condition> conditions;

    /// <summary>
    /// Private and without SerializeField, so Unity serialization does not keep it, and it reads
    /// false after Unity deserializes the set. Only the bool constructor sets it.
    /// </summary>
    bool needToCompleteAll;

    public ConditionSet()
    {
        conditions = new List<Condition>();
    }

    public ConditionSet(bool needToCompleteAll)
    {
        this.needToCompleteAll = needToCompleteAll;
        conditions = new List<Condition>();
    }

    /// <summary>
    /// Keeps the caller's list itself, so later changes to that list show up here. Add fails if the
    /// list passed in is null.
    /// </summary>
    public ConditionSet(List<Condition> c)
    {
        conditions = c;
    }

    public bool NeedToCompleteAll
    {
        get
        {
            return needToCompleteAll;
        }
    }

    public void Add(Condition c)
    {
        conditions.Add(c);
    }

    /// <summary>
    /// Returns the live list, not a copy, so callers can change the set's contents.
    /// </summary>
    public List<Condition> Get()
    {
        return conditions;
    }

    
}
