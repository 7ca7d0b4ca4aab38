/*
 * Records one delivery: its result and runs, the batter's shot angle, power and timing, the
 * bowler's angle, spin or swing and length, and the field settings. It also gives a short text
 * label and formats a ball count as overs.
 */
using UnityEngine;
using System;

[Serializable]
public class BallData
{
    public enum BallResult
    {
        /// <summary>
        /// Values run from Dot = 0 to Bye = 6; Wide = 2 matches the implicit value, and reordering
        /// would change the stored numbers of the serialized result field.
        /// </summary>
        Dot, Runs, Wide = 2, NoBall, Wicket, 
        LegBye, Bye
    }

    public BallResult result;
    public int ballNumber;
    public int runsScored;

    public Batter batter;
    public float shotAngle;
    public float shotPower;
    public float shotTiming;

    public Bowler bowler;
    public float ballAngle;
    public float ballSpinSwing;
    public float ballLength;

    public bool bowlingSide_Right;
    public int fieldSetup;
    public int fieldingAlgorithm;

    public BallData()
    { }

    /// <summary>
    /// ballNumber is not set by this constructor and keeps its default of 0.
    /// </summary>
    public BallData(BallResult result, int runsScored,Batter batter, float shotAngle, float shotPower, float shotTiming, Bowler bowler, float ballAngle, float ballSpinSwing, float ballLength,
        bool bowlingSideRight, int fieldSetup, int fieldingAlgorithm)
    {
        this.result = result;
        this.runsScored = runsScored;

        this.batter = batter;
        this.shotAngle = shotAngle; this.shotPower = shotPower; this.shotTiming = shotTiming;

        this.bowler = bowler;
        this.ballAngle = ballAngle; this.ballSpinSwing = ballSpinSwing; this.ballLength = ballLength;

        bowlingSide_Right = bowlingSideRight;
        this.fieldSetup = fieldSetup;
        this.fieldingAlgorithm = fieldingAlgorithm;
    }

    public string ToString()
    {
        // Byes and leg byes print only their runs, like Runs, and a wide prints no runs; the final
        // return covers values outside the enum.
        switch(result)
        {
            case BallResult.Dot:
                return "[.]";
            case BallResult.Runs:
                return "[" + runsScored + "]";
            case BallResult.Wide:
                return "[wd]";
            case BallResult.Wicket:
                return "[W]";
            case BallResult.NoBall:
                return "[" + runsScored + "nb]";
            case BallResult.Bye:
                return "[" + runsScored + "]";
            case BallResult.LegBye:
                return "[" + runsScored + "]";
        }

        return "[" + result.ToString() + "]";
    }

    public static string ConvertOvers(int balls)
    {
        // Integer division gives whole overs and the remainder the balls, e.g. 14 balls gives
        // "2.2". Max turns a negative remainder into 0, so -1 gives "0.0".
        return Mathf.FloorToInt(balls / 6) + "." + Mathf.Max(balls % 6, 0);
    }    
}
