/*
 * Repeats single speed tests until enough of them succeed, then averages them. Each RunSpeedTest
 * call creates a new executor. Its callback either adds a success to a running sum and starts the
 * next test, or, on a failure, retries while the attempt budget lasts. The caller's callback gets
 * the averaged values after the required number of successes, or failure values once the budget
 * runs out.
 */
using Torlara.Utils;

namespace Torlara.NetSpeedTestTools
{
    internal class NetSpeedTestResource
    {
        /// <summary>
        /// Static, so the counts are shared by every instance, and each constructor resets them to
        /// zero for all instances.
        /// </summary>
        static int attempts;
        static int resultCount;

        /// <summary>
        /// Starts from EmptyValues, whose success is true, so adding successful runs keeps the sum
        /// marked successful.
        /// </summary>
        NetSpeedTestResultValues resultValueSum = NetSpeedTestResultValues.EmptyValues();
        NetSpeedTestExecutor speedTestExecutor;

        internal NetSpeedTestResource()
        {
            attempts = 0;
            resultCount = 0;
        }

        internal void RunSpeedTest(NetSpeedTestOptions netSpeedTestOptions, SpeedTestResult resultCallback)
        {
            // Counted before the test runs, so successes and failures both use up the budget.
            attempts++;

            speedTestExecutor = new NetSpeedTestExecutor();
            speedTestExecutor.TestUsing(netSpeedTestOptions.DownloadLink,
                                        netSpeedTestOptions.MaxStagnantTime,
                                        new SpeedTestResult
                                        {
                                            resultValues = result =>
                                            {
                                                if (result.success)
                                                {
                                                    resultCount++;
                                                    NetSpeedTestResultValues newResultValues = NetSpeedTestResultValues.Success(result.timeTaken,
                                                                                                                                 result.dataDownloadedInMB,
                                                                                                                                 result.speedInMbps);
                                                    resultValueSum += newResultValues;

															Console.Log("Results received: " + newResultValues.ToString());
															
                                                    int requiredResultCount = netSpeedTestOptions.RequiredResultCount;
                                                    if (resultCount >= requiredResultCount )
                                                    {
                                                        // Divides by the required count, not by resultCount;
                                                        // with 5 required, speeds of 10, 12, 8, 11 and 9 sum
                                                        // to 50 and average to 10 Mbps.
                                                        NetSpeedTestResultValues averageResults = resultValueSum / requiredResultCount;
                                                        Console.Log("Average test metrics : " + averageResults.ToString());
                                                        resultCallback.resultValues(averageResults);
                                                    } else
                                                    {
                                                        RunSpeedTest(netSpeedTestOptions, resultCallback);
                                                    }
                                                }
                                                else
                                                {
                                                    // The budget covers all attempts: with the defaults
                                                    // 3 and 5 it allows 8 attempts, so up to 3 failures
                                                    // still leave room for 5 successes.
                                                    if (attempts < netSpeedTestOptions.MaxFailCount + netSpeedTestOptions.RequiredResultCount)
                                                    {
                                                        RunSpeedTest(netSpeedTestOptions, resultCallback);
                                                    }
                                                    else
                                                    {
                                                        Console.Log("Failed after " + netSpeedTestOptions.MaxFailCount + " attemps");
                                                        resultCallback.resultValues(NetSpeedTestResultValues.FailureValues()); 
                                                    }
                                                }
                                            }
                                        });
        }
    }
}
