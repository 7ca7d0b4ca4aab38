/*
 * Applies a stored clock offset to the system UTC time. The offset is read from a local file the
 * first time it is needed, and it is added in the units TimeManip.ToUnixTime uses.
 */
using System;
using System.IO;
using Torlara.DataAccess;


namespace Torlara.Utils
{
	internal class BerkleyTime
	{
		private static long adjustment;
		private static bool isAdjusted;
		
		static BerkleyTime()
		{	
		}
		
		internal static void SyncWithCorrectTimestamp ()
		{
			SyncWithStoredAdjustment ();
		}
		
		private static void SyncWithStoredAdjustment ()
		{
			// With no file, or with text that fails to parse, isAdjusted stays false, so each
			// later GetUTCNow tries the file again.
			if (File.Exists (DataAccess.LocalPaths.berkleyPath))
			{
				try
				{
					adjustment = long.Parse (File.ReadAllText (DataAccess.LocalPaths.berkleyPath));
					Console.Log ("Adjusted the berkley clock by a stored value of " + adjustment);
					isAdjusted = true;
				}
				catch
				{
					// On failure the offset is reset to 0, so times stay plain system UTC.
					adjustment = 0;
					Console.Log ("Could not adjust with stored berkley adjustment. The adjustment file does not exist or has been tampered with.");
				}
			}
		}
		
		
		internal static DateTime GetUTCNow ()
		{
			if (!isAdjusted)
			{
				SyncWithCorrectTimestamp ();
			}
			// Converts UtcNow to Unix time, adds the offset and converts back; an offset of 0
			// gives UtcNow unchanged.
			return TimeManip.ToHumanTime (TimeManip.ToUnixTime (DateTime.UtcNow) + adjustment);
		}
		
		internal static long GetUTCNowInMilliseconds ()
		{
			return TimeManip.ToUnixTime (BerkleyTime.GetUTCNow ());
		}
	}
}
