/*
 * Runs one download-speed measurement. TestUsing resets the state, attaches WebClient handlers,
 * starts a monitor that wakes once a second, and then starts an asynchronous download. The
 * WebClient handlers only record progress and, on completion, store a result and set isDone. The
 * monitor reads those fields, hands the result to the callback and releases the client. If the
 * received byte count stays the same for maxStagnantTime checks in a row, the monitor reports
 * failure instead, and a synchronous exception while starting the download reports failure at
 * once.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Net;
using Torlara.Utils;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Torlara.NetSpeedTestTools
{
    internal class NetSpeedTestExecutor
    {
        private WebClient webClient;
        private Task assertProgressTask;
        /// <summary>
        /// Latest cumulative byte count from progress events; the monitor compares it with the
        /// value it saw one second earlier.
        /// </summary>
        private double bytesDownloaded;
        private DateTime testStartTime; 
        private DateTime testEndTime;
        /// <summary>
        /// Whole seconds counted by the monitor since the byte count last changed; it goes back to
        /// zero whenever the count moves.
        /// </summary>
        private float stagnantTime;
        private float maxStagnantTime;
        private SpeedTestResult resultCallback;

        /// <summary>
        /// Written by the completion handler and read by the monitor, which forwards it on its next
        /// pass after isDone is set.
        /// </summary>
        private NetSpeedTestResultValues completionResults;
        private bool isDone;

        /// <summary>
        /// Order matters: state is reset and the listeners are attached before the download starts,
        /// so no early progress or completion event arrives without a handler.
        /// </summary>
        internal void TestUsing(string url, float maxStagnantTime, SpeedTestResult resultCallback)
        {
            this.resultCallback = resultCallback;
            this.maxStagnantTime = maxStagnantTime;

            PrepareForTest();
            SetupListeners();
            StartTestDownload(url);
        }

        void PrepareForTest()
        {
            bytesDownloaded = 0;
            stagnantTime = 0;
            isDone = false;

            webClient = new WebClient();
            testStartTime = new DateTime();
            // A fresh monitor is built for each test, so its enumerator starts with its own
            // lastBytesDownloaded at zero.
            assertProgressTask = new Task(AssertProgress(), false);
        }

        void SetupListeners()
        {
            webClient.DownloadDataCompleted += DownloadDataCompleted;
            webClient.DownloadProgressChanged += DownloadProgressChanged;
            webClient.Disposed += Disposed;
        }

        void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {         
            // BytesReceived is cumulative, so this holds the total so far rather than the
            // increment since the last event.
            bytesDownloaded = e.BytesReceived;
        }

        void DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
			if (e.Error == null)
			{
                testEndTime = DateTime.Now;

                //Bytes to megabits = ((x bytes * 8) / 1024) / 1024
                //Milliseconds to seconds = (x milliseconds / 1000)
                //Mbits per second = (<Mbits> / <seconds>)
                float _sizeOfDownloadInMB = (e.Result.Length * 8) / 1048576f;
                // testStartTime is set just after DownloadDataAsync returns, so the elapsed time
                // runs from issuing the request to this handler.
                float _differenceBetweenTestStartAndFinishInSeconds =
                    (float)(testEndTime - testStartTime).TotalMilliseconds / 1000;

                // Example: a 2,097,152-byte result is 16 megabits; received 4 seconds after the
                // start, that gives 16 / 4 = 4 Mbps.
                float _totalSpeedInMbps = _sizeOfDownloadInMB /
                                            _differenceBetweenTestStartAndFinishInSeconds;

                // The result is only stored here; the monitor passes it to the callback on its
                // next pass, up to one second later.
                completionResults = NetSpeedTestResultValues.Success(_differenceBetweenTestStartAndFinishInSeconds,
                    _sizeOfDownloadInMB,
                    _totalSpeedInMbps);
                isDone = true;
			}
			else
			{
                // Any download error yields zeroed values with success false.
                completionResults = NetSpeedTestResultValues.FailureValues();
                isDone = true;
            }
        }

        /// <summary>
        /// Runs when TerminateResources disposes the client, because this handler stays attached;
        /// it clears isDone and stores failure values.
        /// </summary>
        void Disposed(object sender, EventArgs e)
        {
            isDone = false;
            completionResults = NetSpeedTestResultValues.FailureValues();
        }

        void StartTestDownload(string url)
        {
            // The monitor starts before the download; a failed start stops it again.
            assertProgressTask.Start();

            try
            {
                webClient.DownloadDataAsync(new Uri(url));
                // Taken after the call returns, so the timer starts when the asynchronous request
                // has been issued.
                testStartTime = DateTime.Now;
            }
            catch
            {
                // Reached when the Uri constructor or DownloadDataAsync throws, for example on a
                // malformed url.
                Console.Log("Offline, failed");
                resultCallback.resultValues(NetSpeedTestResultValues.FailureValues());
                TerminateResources();
            }
        }

        IEnumerator AssertProgress()
        {
            // Local to this enumerator, so every test compares against its own previous reading.
            double lastBytesDownloaded = 0;
            while (true)
            {
                yield return new WaitForSeconds(1.0f);

                // Checked before the stagnation logic, so a finished download is reported even
                // when its byte count did not change during the last second.
                if (isDone)
                {
                    resultCallback.resultValues(completionResults);
                    TerminateResources();
                }
                else
                {
                    if (bytesDownloaded == lastBytesDownloaded)
                    {
                        // Counts in one-second steps; with maxStagnantTime 5, the fifth unchanged
                        // check in a row reports failure.
                        stagnantTime += 1;
                        Console.Log("Download starving for : " + stagnantTime + " seconds");

                        if (stagnantTime >= maxStagnantTime)
                        {
                            resultCallback.resultValues(NetSpeedTestResultValues.FailureValues());
                            TerminateResources();
                        }
                    } else
                    {
                        stagnantTime = 0;
                        // Divides by 1000, so the log shows decimal kilobytes, while the result
                        // uses 1048576 bits per megabit.
                        Console.Log("Downloaded : " + (float)bytesDownloaded / 1000 + " KB"); 
                    }

                    lastBytesDownloaded = bytesDownloaded; 
                }
            }
        }

        /// <summary>
        /// Shared by the monitor and the failed-start path. The completion handlers are removed
        /// before CancelAsync, so a cancelled download cannot store a result.
        /// </summary>
        void TerminateResources()
        {
            if (assertProgressTask != null && assertProgressTask.Running)
            {
                assertProgressTask.Stop();
            }
            webClient.DownloadDataCompleted -= DownloadDataCompleted;
            webClient.DownloadProgressChanged -= DownloadProgressChanged;
            webClient.CancelAsync();
            webClient.Dispose();
        }
    }
}
