/*
 * Holds the measurements of one speed test, or their sum or average. Instances are created through
 * three factories and two operators. The + operator adds each field and ANDs success, and /
 * divides each field and keeps success, so a running sum divided by a count gives the mean of each
 * field.
 */
using System.Text;

namespace Torlara.NetSpeedTestTools
{
	internal class NetSpeedTestResultValues
	{
		internal float timeTaken;
		internal float dataDownloadedInMB;
		internal float speedInMbps;
        /// <summary>
        /// Defaults to true; FailureValues is the only factory that sets it to false.
        /// </summary>
        internal bool success = true;

        /// <summary>
        /// Private, so outside code must use the factories.
        /// </summary>
        NetSpeedTestResultValues() {}

		internal static NetSpeedTestResultValues Success(float timeTaken,
														 float dataDownloadedInMB,
														 float speedInMbps)
		{
                return CreateResultValues(timeTaken, dataDownloadedInMB, speedInMbps, true);
		}
        
		internal static NetSpeedTestResultValues FailureValues()
		{
                return CreateResultValues(0, 0, 0, false);
		}

		/// <summary>
		/// Zeroed but successful, so it is a neutral starting point for summing with +: adding it
		/// changes no field.
		/// </summary>
		internal static NetSpeedTestResultValues EmptyValues()
		{
                return CreateResultValues(0, 0, 0, true);
		}

        static NetSpeedTestResultValues CreateResultValues(float timeTaken, 
                                                           float dataDownloadedInMB, 
                                                           float speedInMbps,
																	  bool success)
		{
			return new NetSpeedTestResultValues
			{
				timeTaken = timeTaken,
				dataDownloadedInMB = dataDownloadedInMB,
                speedInMbps = speedInMbps,
                success = success
			};
		}

		public static NetSpeedTestResultValues operator +(NetSpeedTestResultValues a, NetSpeedTestResultValues b)
		{
			return new NetSpeedTestResultValues
			{
				success = a.success && b.success,
				timeTaken = a.timeTaken + b.timeTaken,
				dataDownloadedInMB = a.dataDownloadedInMB + b.dataDownloadedInMB,
				speedInMbps = a.speedInMbps + b.speedInMbps
			};
		}

		/// <summary>
		/// Divides every field, including timeTaken; a b of zero gives infinity, or NaN for zero
		/// fields, under float rules.
		/// </summary>
		public static NetSpeedTestResultValues operator /(NetSpeedTestResultValues a, float b)
		{
			return new NetSpeedTestResultValues
			{
				success = a.success,
				timeTaken = a.timeTaken / b,
				dataDownloadedInMB = a.dataDownloadedInMB / b,
				speedInMbps = a.speedInMbps / b
			};
		}

		/// <summary>
		/// Lists the fields one per line, with no trailing newline.
		/// </summary>
		public override string ToString()
		{
			return new StringBuilder()
				.Append("Success : ").Append(success.ToString()).Append("\n")
				.Append("Time taken : ").Append(timeTaken.ToString()).Append("\n")
				.Append("Data Downloaded : ").Append(dataDownloadedInMB.ToString()).Append("\n")
				.Append("Speed in MBps : ").Append(speedInMbps.ToString()).ToString();
		}
	}
}
