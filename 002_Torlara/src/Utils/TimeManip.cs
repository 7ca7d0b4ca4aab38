/*
 * Converts DateTime to Unix epoch milliseconds and back; an Unspecified time is read as local, and
 * the way back always gives UTC.
 */
using System;

namespace Torlara.Utils
{
	internal static class TimeManip
	{
		// Milliseconds since 1970-01-01 UTC.
		public static long ToUnixTime (DateTime time)
		{
			return new DateTimeOffset (time).ToUnixTimeMilliseconds ();
		}

		public static DateTime ToHumanTime (long unixTime)
		{
			return DateTimeOffset.FromUnixTimeMilliseconds (unixTime).UtcDateTime;
		}
	}
}
