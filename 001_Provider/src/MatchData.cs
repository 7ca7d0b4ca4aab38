/*
 * Holds a shared debug flag and the current match in static fields.
 */
using UnityEngine;

public static class MatchData
{
	public static bool debug = false;
	public static Match match = null;
}
