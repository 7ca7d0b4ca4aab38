/*
 * Forwards messages to Unity's Debug log at the matching level; the constructor does nothing
 * because every method is static.
 */
using UnityEngine;

public class Logging
{
    public Logging()
    {

    }

    public static void Log(string s)
    {
        Debug.Log(s);
    }

    public static void LogWarning(string s)
    {
        Debug.LogWarning(s);
    }

    public static void LogError(string s)
    {
        Debug.LogError(s);
    }
}
