/*
 * Fills a player stats card from a Cricketer, writing either to UI Text fields or to 3D TextMesh
 * fields depending on useTextMeshInstead. Each value goes through a SetVal overload that skips
 * unassigned targets, so a card can wire only the fields it shows. Numeric stats are also tinted
 * with the color Cricketer.GetStatColor gives for that value. Names, kit number, arm and bowling
 * type keep their existing color.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetPlayerStatsCard : MonoBehaviour {

    //=======================
    //Standard Text Variables
    //=======================
    public Text overall;
    public Text name;
    public Text powr;
    public Text timing;
    public Text aggro;
    public Text compo;
    public Text shirtno;

    public Text bowlSkill, bowlAccuracy, bowlSpeed, bowlType, bowlOverall;
    //==========================
    //TextMesh Variables
    //==========================
    public bool useTextMeshInstead;

    public TextMesh t_overall;
    public TextMesh t_firstname;
    public TextMesh t_lastname;
    public TextMesh t_powr;
    public TextMesh t_timing;
    public TextMesh t_aggro;
    public TextMesh t_compo;
    public TextMesh t_shirtno;

    public TextMesh t_bowlSkill;
    public TextMesh t_bowlAccuracy;
    public TextMesh t_bowlSpeed;
    /// <summary>
    /// Only TextMesh mode has an arm field, showing RIGHT-ARM or LEFT-ARM.
    /// </summary>
    public TextMesh t_bowlHand;
    public TextMesh t_bowlType;
    public TextMesh t_bowlOverall;

    /// <summary>
    /// Chooses whether the overall field shows the batting or the bowling rating; the separate
    /// bowling-overall field is filled either way.
    /// </summary>
    public bool needBattingOverall = true;

    /// <summary>
    /// Each call overwrites the text of every assigned field in the chosen mode; fields of the
    /// other mode are not touched.
    /// </summary>
    public void SetCardData(Cricketer c)
    {
        if(useTextMeshInstead)
        {
            // TextMesh mode splits the name into two fields, while Text mode joins first and last
            // name with a space into one.
            SetVal(t_firstname, c.firstName, Color.clear);
            SetVal(t_lastname, c.lastName, Color.clear);
            SetVal(t_shirtno, "#" + c.kitNumber, Color.clear);
            if (needBattingOverall)
            {
                // Appending string.Empty turns the number into its text form.
                SetVal(t_overall, c.GetBattingOvr() + string.Empty, Cricketer.GetStatColor(c.GetBattingOvr()));
            }
            else
            {
                SetVal(t_overall, c.GetBowlingOvr() + string.Empty, Cricketer.GetStatColor(c.GetBowlingOvr()));
            }
            SetVal(t_powr, c.bat_skillShotPower + string.Empty, Cricketer.GetStatColor(c.bat_skillShotPower));
            SetVal(t_timing, c.bat_skillShotTiming + string.Empty, Cricketer.GetStatColor(c.bat_skillShotTiming));
            SetVal(t_aggro, c.bat_skillAggression + string.Empty, Cricketer.GetStatColor(c.bat_skillAggression));
            SetVal(t_compo, c.bat_skillComposure + string.Empty, Cricketer.GetStatColor(c.bat_skillComposure));

            SetVal(t_bowlSkill, c.bowl_Skill + string.Empty, Cricketer.GetStatColor(c.bowl_Skill));
            SetVal(t_bowlAccuracy, c.bowl_Accuracy + string.Empty, Cricketer.GetStatColor(c.bowl_Accuracy));
            // Speed is shown with a kph suffix but colored from the raw number.
            SetVal(t_bowlSpeed, c.bowl_Speed + " kph", Cricketer.GetStatColor(c.bowl_Speed));
            SetVal(t_bowlHand, c.bowl_RightHanded ? "RIGHT-ARM" : "LEFT-ARM", Color.clear);
            SetVal(t_bowlType, c.bowl_Type.ToString(), Color.clear);
            SetVal(t_bowlOverall, c.GetBowlingOvr() + string.Empty, Cricketer.GetStatColor(c.GetBowlingOvr()));
        }
        else
        {
            SetVal(name, c.firstName + " " + c.lastName, Color.clear);
            SetVal(shirtno, "#" + c.kitNumber, Color.clear);
            if (needBattingOverall)
            {
                SetVal(overall, c.GetBattingOvr() + string.Empty, Cricketer.GetStatColor(c.GetBattingOvr()));
            }
            else
            {
                SetVal(overall, c.GetBowlingOvr() + string.Empty, Cricketer.GetStatColor(c.GetBowlingOvr()));
            }
            SetVal(powr, c.bat_skillShotPower + string.Empty, Cricketer.GetStatColor(c.bat_skillShotPower));
            SetVal(timing, c.bat_skillShotTiming + string.Empty, Cricketer.GetStatColor(c.bat_skillShotTiming));
            SetVal(aggro, c.bat_skillAggression + string.Empty, Cricketer.GetStatColor(c.bat_skillAggression));
            SetVal(compo, c.bat_skillComposure + string.Empty, Cricketer.GetStatColor(c.bat_skillComposure));

            SetVal(bowlSkill, c.bowl_Skill + string.Empty, Cricketer.GetStatColor(c.bowl_Skill));
            SetVal(bowlAccuracy, c.bowl_Accuracy + string.Empty, Cricketer.GetStatColor(c.bowl_Accuracy));
            SetVal(bowlSpeed, c.bowl_Speed + " kph", Cricketer.GetStatColor(c.bowl_Speed));
            SetVal(bowlType, c.bowl_Type.ToString(), Color.clear);
            SetVal(bowlOverall, c.GetBowlingOvr() + string.Empty, Cricketer.GetStatColor(c.GetBowlingOvr()));
        }
    }

    /// <summary>
    /// Color.clear means leave the current color; it is the value passed for non-stat text.
    /// </summary>
    void SetVal(TextMesh t, string text, Color c)
    {
        if (t != null)
        {
            t.text = text;
            // A stat whose computed color is exactly Color.clear would also leave the color
            // unchanged.
            if (c != Color.clear)
            {
                t.color = c;
            }
        }
    }
    /// <summary>
    /// Same rules as the TextMesh overload, applied to UI Text.
    /// </summary>
    void SetVal(Text t, string text, Color c)
    {
        if (t != null)
        {
            t.text = text;
            if (c != Color.clear)
            {
                t.color = c;
            }
        }
    } 
}
