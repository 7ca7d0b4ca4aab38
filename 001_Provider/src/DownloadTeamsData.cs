/*
 * Turns comma-separated player text into Cricketer objects. DownloadFromFile stores each non-empty
 * line after the first as a list of column strings, and MakeCricketer builds player N from the
 * N-th stored line. MakeAllCricketers fills the shared cricketers list, optionally keeping only
 * one nationality, and GetAllCricketers filters that list again without re-parsing.
 * DownloadFromFile must run before the other methods.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public static class DownloadTeamsData
{
    // Group all the cricketer data in a list of lists
    public static List<List<string>> dataStrings;
    private static List<Cricketer> cricketers;

    public static bool hasDownloadedData = false;

    // Saves data that is input into a List of string lists, one per row
    public static void DownloadFromFile(string data)
    {
        dataStrings = new List<List<string>>();
        if (data.Length > 0)
        {
            string[] rows = data.Split("\n"[0]);
            // Starts at 1, so the first line is skipped. Empty lines are dropped, so ids follow
            // stored order, not file line numbers.
            for (int i = 1; i < rows.Length; i++)
            {
                if (rows[i].Length > 0)
                {
                    string[] rowDataArray = rows[i].Split(","[0]);
                    dataStrings.Add(rowDataArray.ToList());
                }
            }
            // Empty input leaves dataStrings empty and hasDownloadedData unchanged.
            hasDownloadedData = true;
        }
    }

    // Makes a cricketer called "id"
    public static Cricketer MakeCricketer(int _id)
    {
        if (cricketers != null)
        {
            // Returns an already built player with the same parsed id instead of re-parsing the
            // row.
            Cricketer c = cricketers.Find(r => r.id == _id);
            if (c != null)
            {
                return c;
            }
        }

        // _id must be between 1 and dataStrings.Count; this lookup sits outside the try below.
        List<string> row = dataStrings[_id - 1];

        // A row with a blank or non-numeric number, or too few columns, gives null.
        try
        {
            // Column 9 holds hand and style together, so Rfast gives right hand (true) and
            // BowlerType.Fast. A failed number parse, a missing column or an empty hand or style
            // value throws and becomes null below.
            return new Cricketer(ConvertString(row[0]),     //id
                row[1],     //firstName
                row[2],     //lastName
                ConvertString(row[14]),     //kitNumber
                ConvertString(row[16]),     //prefName
                row[15],     //nationality
                ConvertString(row[4]),     //shotPower
                ConvertString(row[5]),     //shotTiming
                ConvertString(row[6]),     //composure
                ConvertString(row[7]),     //aggression
                ConvertString(row[10]),     //bowlSpeed
                ConvertString(row[11]),     //bowlSkill
                ConvertString(row[12]),     //bowlAccuracy
                ConvertBowlerType(row[9]),     //bowlerType
                ConvertBowlerHand(row[9]),     //bowlerHand
                ConvertBatterHand(row[3]));        //batterHand
        }
        catch (System.Exception)
        {
            return null;
        }

    }

    // Makes all the cricketers in a team and returns them in a list
    public static List<Cricketer> MakeAllCricketers(string country="All")
    {
        // The shared list is replaced first, so the cache check in MakeCricketer only sees players
        // added earlier in this pass. The list returned is that shared list itself.
        cricketers = new List<Cricketer>();
        for (int i = 0; i < dataStrings.Count; i++)
        {
            Cricketer c = MakeCricketer(i+1);
            if (c != null && (c.nationality == country || country == "All"))
            {
                cricketers.Add(c);
            }
        }
        return cricketers;
    }

    public static List<Cricketer> GetAllCricketers(string country = "All")
    {
        List<Cricketer> newCricketers = new List<Cricketer>();
        // Requires MakeAllCricketers to have run. It filters what that call kept, so after
        // MakeAllCricketers with one country, asking for All returns only that country.
        for (int i = 0; i < cricketers.Count; i++)
        {
            if (cricketers[i].nationality == country || country == "All")
            {
                newCricketers.Add(cricketers[i]);
            }
        }
        return newCricketers;
    }

	public static int ConvertString(string s){
		return System.Convert.ToInt32(s.Trim());
	}

    public static BowlerType ConvertBowlerType(string s)
    {
        // Drops the first character and compares case-sensitively: Lleg gives LegSpin, while RFast
        // or an unknown style falls back to Medium.
        string style = s.Trim().Substring(1);
        if (style == "fast")
        {
            return BowlerType.Fast;
        }
        else if (style == "med")
        {
            return BowlerType.Medium;
        }
        else if (style == "off")
        {
            return BowlerType.OffSpin;
        }
        else if (style == "leg")
        {
            return BowlerType.LegSpin;
        }
        return BowlerType.Medium;
    }

    public static bool ConvertBowlerHand(string s)
    {
        // Any first letter other than L, including a lower-case l, counts as right-handed (true).
        string first = s.Trim().Substring(0, 1);
        if (first == "L")
        {
            return false;
        }
        return true;
    }

    public static bool ConvertBatterHand(string s)
    {
        string first = s.Trim().Substring(0, 1);
        if (first == "L")
        {
            return false;
        }
        return true;
    }
}
