/*
 * Holds the settings for a speed-test run: the address to download, how many failed attempts are
 * tolerated, how many successful runs are averaged, and how many stagnant seconds end one
 * download. The fields are set once in the constructor and are read only through getters. Default
 * builds an instance from the static defaults.
 */
using UnityEngine;

namespace Torlara.NetSpeedTestTools
{
    internal class NetSpeedTestOptions
    {
        private static string defaultDownloadLink = "http://www.bing.com";
        /// <summary>
        /// Added to the required result count to give the total attempt budget in
        /// NetSpeedTestResource.
        /// </summary>
        private static int defaultMaxFailCount = 3;
        private static int defaultResultCountRequired = 5;
        /// <summary>
        /// Seconds without progress before one download is abandoned; the executor checks once per
        /// second.
        /// </summary>
        private static float defaultMaxStagnantTime = 5;

        string downloadLink;
        int maxFailCount;
        int requiredResultCount;
        float maxStagnantTime;

        /// <summary>
        /// requiredResultCount is the number of successful runs that get averaged into the final
        /// result.
        /// </summary>
        internal NetSpeedTestOptions(string downloadLink,
                                     int maxFailCount,
                                     int requiredResultCount,
                                     float maxStagnantTime)
        {
            this.downloadLink = downloadLink;
            this.maxFailCount = maxFailCount;
            this.requiredResultCount = requiredResultCount;
            this.maxStagnantTime = maxStagnantTime;
        }

        internal static NetSpeedTestOptions Default()
        {
            return new NetSpeedTestOptions(defaultDownloadLink,
                                           defaultMaxFailCount,
										   defaultResultCountRequired,
										   defaultMaxStagnantTime);
        }

        internal string DownloadLink { get { return downloadLink; } }
        internal int MaxFailCount { get { return maxFailCount; } }
        internal int RequiredResultCount { get { return requiredResultCount; } }
        internal float MaxStagnantTime { get { return maxStagnantTime; } }
    }
}
