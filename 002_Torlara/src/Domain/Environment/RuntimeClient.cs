/*
 * Drives one SDK session from start to end. Init prepares the platform session, local directories,
 * lifecycle helper and texture cache, then runs a network speed test whose result decides what
 * happens next. On a fast connection a campaign is requested, parsed, cached and downloaded, and
 * on either online level stored offline sessions are uploaded. EndSession saves impressions, then
 * uploads the session or stores it locally depending on the last known network state, and moves
 * the SDK to standby or termination. Calls that touch the campaign directly need one to have been
 * fetched first.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using Torlara.DataAccess;
using Torlara.Domain.Ads;
using Torlara.NetSpeedTestTools;
using Torlara.Remote;
using Torlara.Remote.AdServer;
using Torlara.Remote.SessionUpload;
using Torlara.Runtime;
using Torlara.Runtime.Caching;
using Torlara.Runtime.Info;
using UnityEngine;

namespace Torlara.Domain.Environment
{
    abstract class RuntimeClient
    {
        SDK.NetworkState networkState;

        protected ASession session;
        Campaign campaign;
        LifecycleHelper helper;
        Cache cache;

        /// <summary>
        /// Background thread used only for uploads when pausing online; the reference is cleared
        /// after the thread is joined.
        /// </summary>
        Thread threadedUploadJob = null;
        /// <summary>
        /// Speed threshold in Mbps; a measured speed must be strictly above it to count as high
        /// bandwidth.
        /// </summary>
        float minNetSpeedRequired = 0.192f;

        protected RuntimeClient() { }

        protected virtual void InitSub(string gameID) {
            Debug.Log("Attempting initialize in an unknown environment. The SDK will stop!");
        }

        internal void Init(string gameID) {
            Console.Log("Initializing base client...");

            // With background running off, Unity pauses the app while it is not focused.
            Application.runInBackground = false;

            Console.Log("Initializing platform client...");
            // The platform step runs first because it creates the session, and the directory step
            // after it sets up LocalPaths, which every later file access relies on.
            InitSub(gameID);
            
            Console.Log("Ensuring directory structure...");
            LocalPaths.EnsureLocalStructure(gameID);

            Console.Log("Creating lifecycle helper...");
            helper = LifecycleHelper.Create();
            cache = new Cache();

            Console.Log("Starting network speed tests...");
            DetermineNetworkStatus();
        }

        /// <summary>
        /// Reuses the existing directories, helper and cache, and re-runs only the platform step,
        /// which may replace the session, and the speed test.
        /// </summary>
        internal void ReInit(string gameID) {
            Console.Log("Initializing platform client...");
            InitSub(gameID);

            Console.Log("Starting network speed tests...");
            DetermineNetworkStatus();
        }

        /// <summary>
        /// Dereferences campaign, so a campaign must have been fetched. No new speed test runs; the
        /// last network state is applied again. After EndSession that state is Undetermined, which
        /// is neither offline nor a bandwidth level, so only stored sessions are uploaded and no
        /// campaign is requested.
        /// </summary>
        internal void Refresh() {
            campaign.ClearCache();
            campaign.SaveImpressions();
            OnNetworkStatusDetermined();
        }

        internal void DetermineNetworkStatus() {
            NetSpeedTestResource netTestResource = new NetSpeedTestResource();

            netTestResource.RunSpeedTest(NetSpeedTestOptions.Default(),
                new SpeedTestResult {
                    resultValues = new Action<NetSpeedTestResultValues>((result) => {
                        if(!result.success)
                            networkState = SDK.NetworkState.Offline;
                        else {

                            // For example, 0.5 Mbps counts as high bandwidth, while exactly 0.192
                            // counts as low.
                            if(result.speedInMbps > minNetSpeedRequired)
                                networkState = SDK.NetworkState.HighBandwidth;
                            else
                                networkState = SDK.NetworkState.LowBandwidth;
                        }

                        // Follow-up work runs from the speed-test callback, so campaign requests
                        // and uploads start only once the test reports.
                        OnNetworkStatusDetermined();
                    })}
            );

        }

        void OnNetworkStatusDetermined() {
            if(networkState != SDK.NetworkState.Offline) {

                if(networkState == SDK.NetworkState.HighBandwidth) {
                    Console.Log("Device is online on a fast connection. All features will be carried out.");
                    AttemptCreateOnlineCampaign();
                } else if(networkState == SDK.NetworkState.LowBandwidth) {
                    Console.Log("Device is online on a slow connection. Partial features will be carried out");
                }

                // Offline-session upload runs for both bandwidth levels; only a fast connection
                // also requests a campaign.
                ManageOfflineSessions();
            } else {
                Console.Log("The device is offline, no network based operations will be carried out");
            }

        }

        void ManageOfflineSessions() {

            Console.Log("The SDK will now attempt to upload stored sessions...");
            BackupReadResult readResult = LocalData.ReadBackup();

            // The backup file is deleted right after reading, whatever the outcome, so from here
            // on the records read exist only in memory.
            LocalData.ClearBackup();

            switch(readResult.resultScenario) {
                case BackupReadResultScenario.FileCorrupted:
                Console.Log("Offline sessions file corrupted!");
                break;

                case BackupReadResultScenario.FileReadFailed:
                Console.Log("Offline sessions file read failed");
                break;

                case BackupReadResultScenario.FileNotFound:
                Console.Log("Offline session file not found!");
                break;

                case BackupReadResultScenario.FileParsingSuccess:
                Console.Log("Offline session file found! Uploading it...");
                UploadOfflineSessionInfo(readResult.content);
                break;
            }
        }

        static void UploadOfflineSessionInfo(string[] offlineSessions) {
            var validOfflineSessionJSONs = new List<string>();

            // Blank lines are skipped. The newline written after each record makes Split yield an
            // empty final entry, so "a\nb\n" gives three entries and two uploads.
            for(int i = 0; i < offlineSessions.Length; i++) {
                if(!string.IsNullOrEmpty(offlineSessions[i])) {
                    validOfflineSessionJSONs.Add(offlineSessions[i]);
                    Console.Log($"Uploadable offline session {offlineSessions[i]} with Index {validOfflineSessionJSONs.Count - 1}");
                }
            }

            // Nothing is sent when no non-empty record remains.
            if(validOfflineSessionJSONs.Count == 0)
                return;

            Console.Log($"Total uploadable offline sessions : {validOfflineSessionJSONs.Count}");

            SessionUploadResource sessionUploadResource = new SessionUploadResource();
            sessionUploadResource.UploadSessionJSONs(validOfflineSessionJSONs.ToArray(), HandleOnOfflineSessionsUploaded);
        }

        static void HandleOnOfflineSessionsUploaded(SessionUploadResponse response) {
            if(response.GetScenario() == SessionUploadResponse.Scenario.Fail)
                Console.Log("Some offline sessions could not upload. They have been backed up and their upload will be attempted again.");
            else
                Console.Log("All offline sessin uploaded successfully.");
        }

        void AttemptCreateOnlineCampaign() {
            AdServerRequestExecutor adServerRequestExecutor = new AdServerRequestExecutor();
            Console.Log("Requesting ad list...");

            // The form carries the game ID, the device identifier, the comma-joined list from
            // Device and the SDK version; the reply arrives through OnReceivedResponseHandler.
            var requestFormData = new NameValueCollection();

            requestFormData.Add("Game_ID", SDK.GetGameID());
            requestFormData.Add("imei", Device.GetDeviceIdentifier());
            requestFormData.Add("flake", Device.GetAllAsString());
            requestFormData.Add("SDK_version", SDK.SDKVersion);

            adServerRequestExecutor.UploadValues(requestFormData, TorlaraRemoteGlossary.hermesApi, OnReceivedResponseHandler);
        }

        void OnReceivedResponseHandler(AdServerResponse response) {
            if(response.responseValues.ResponseCase == HermesResponseCase.Success) {
                // Files of the previous campaign in the hermes directory are deleted before the
                // new campaign is built.
                LocalData.ClearStoredCampaign();
                campaign = Campaign.CreateFromAppnextBasedServerResponse(response.responseValues.JSONResponse);
                campaign.CheckForInconsistencies();

                if(!campaign.IsEmpty) {
                    // The cache must be attached before downloads start, because finished
                    // downloads are forwarded to it, and the impression buffer must exist before
                    // viewing time is counted.
                    campaign.InjectCache(cache);
                    campaign.CreateRuntimeObjects();

                    // The SDK is marked initialized and listeners are notified before the image
                    // download begins, so an ad can be asked for before its texture is cached.
                    SDK.SetSDKState(SDK.SDKState.Initialized);
                    Events.CampaignFetch();

                    AttemptCampaignDownload();
                } else
                    Console.Error("Campaign received, but has no ads.");
            } else {
                Console.Error("Server responded with no ads.");
            }

        }

        void AttemptCampaignDownload() {
            Debug.Log("Starting campaign download...");
            TorlaraCampaignDownloadResource downloadResource = new TorlaraCampaignDownloadResource(campaign);
            downloadResource.DownloadCampaign();
        }

        internal void ConsumeCampaign(float viewDuration) {
            // Dereferences campaign, so it needs a fetched campaign; viewing time counts only once
            // that campaign's impression buffer exists.
            campaign.ConsumeCampaign(viewDuration);
        }

        internal void EndSession(bool doQuit) {
            if(doQuit)
                helper.Quit();

            // Stats are pulled before the level count is read. With zero levels the method returns
            // early and skips impression saving, session storage or upload, and the network-state
            // reset.
            session.PullLevelStats();

            int levelCount = session.GetLevelCount();

            if(levelCount == 0) {
                Console.Log("No ads were shown in this session.");
                return;
            } else
                Console.Log($"{levelCount} levels in the session showed ads.");

            if(campaign != null) {
                campaign.SaveImpressions();
                campaign.ClearCache();
            }

            // Offline quit stores the session and logs and requests termination; offline pause
            // stores both and goes to standby; online quit uploads and terminates in the callback;
            // online pause uploads on a background thread and goes to standby in the callback.
            if(networkState == SDK.NetworkState.Offline) {
                if(doQuit)
                    QuitGameInOfflineMode();
                else
                    PauseGameInOfflineMode();
            } else {
                if(doQuit)
                    QuitGameInOnlineMode();
                else
                    PauseGameInOnlineMode();
            }

            // The state is reset while online uploads may still be running, so later code reads
            // Undetermined until a new speed test sets it.
            networkState = SDK.NetworkState.Undetermined;
        }

        void QuitGameInOfflineMode() {
            SaveCurrentSession();
            SaveCurrentLogs();

            RequestForTermination();
        }

        void PauseGameInOfflineMode() {
            SaveCurrentSession();
            SaveCurrentLogs();

            SDK.SetSDKState(SDK.SDKState.Standby);
        }

        void QuitGameInOnlineMode() {
            UploadCurrentSession(TerminateOnCurrentSessionUploaded);
        }

        void PauseGameInOnlineMode() {
            // The upload runs on its own thread, and its completion handler sets standby once it
            // is done.
            threadedUploadJob = new Thread(() => {
                UploadCurrentSession(StandbyOnUploadCurrentSessionUploaded);
            });
            threadedUploadJob.Start();
        }

        void UploadCurrentSession(SessionUploadResource.Subscriptions.OnDoneHandler onUploaded) {
            SessionUploadResource uploadResource = new SessionUploadResource();
            uploadResource.UploadSessionJSON(session.GetAsJSON(), onUploaded);
        }

        /// <summary>
        /// A failed upload falls back to appending the session to the local backup file, which is
        /// read and uploaded on the next online start.
        /// </summary>
        void TerminateOnCurrentSessionUploaded(SessionUploadResponse response) {
            if(response.GetScenario() == SessionUploadResponse.Scenario.Success)
                Console.Log("Current session info upload attempt successful.");
            else {
                Console.Log("Failed to upload session data");
                SaveCurrentSession();
            }
            SaveCurrentLogs();
            SDK.SetSDKState(SDK.SDKState.Terminated);
        }

        void StandbyOnUploadCurrentSessionUploaded(SessionUploadResponse response) {

            if(response.GetScenario() == SessionUploadResponse.Scenario.Success)
                Console.Log("Current session info upload attempt successful.");
            else {
                Console.Log("Failed to upload session data");
                SaveCurrentSession();
            }

            ManageUploadThreadOnQuit();

            SaveCurrentLogs();
            SDK.SetSDKState(SDK.SDKState.Standby);
        }

        /// <summary>
        /// Appends the session JSON as one line to the backup file; any exception is caught and
        /// only logged.
        /// </summary>
        void SaveCurrentSession() {
            Console.Log("Saving session data offline...");

            try {
                LocalData.WriteSessionJSON(session.GetAsJSON());
                Console.Log("Offline session save success.");
            } catch {
                Console.Log("Offline session save failed!");
            }
        }

        /// <summary>
        /// Appends the whole log buffer plus a new end marker; errors are caught and only logged.
        /// </summary>
        void SaveCurrentLogs() {
            Console.Log("Saving logs...");
            try {
                LocalData.WriteLogs();
                Console.Log("Log saving success.");
            } catch {
                Console.Log("Log saving failed!");
            }

        }

        /// <summary>
        /// Waits for the stored upload thread to finish and clears the reference; it does nothing
        /// when no thread was started.
        /// </summary>
        void ManageUploadThreadOnQuit() {
            if(threadedUploadJob != null) {
                threadedUploadJob.Join();
                threadedUploadJob = null;
            }
        }

        /// <summary>
        /// Only writes a log line; no termination is performed here.
        /// </summary>
        void RequestForTermination() {
            Console.Log("Request Monitor to termination");
        }

        internal void ForceQuit() {
            // Logs are written before the session is saved, so the save's own log lines are not
            // part of this write.
            SaveCurrentLogs();

            SaveCurrentSession();

            RequestForTermination();
        }

        internal Cachable GetCachedAdForID(int id) {
            if(campaign == null)
                return null;

            // IDs are one-based up to AdCount, so with seven ads ID 8 returns null; an ad that is
            // not cached yet also returns null.
            if(campaign.AdCount >= id)

                if(campaign.IsAdCachedForID(id))
                    return campaign.GetCachableByID(id);
                else
                    return null;

            return null;
        }

        internal void RequestCachingForID(int id) {
            // Requests for IDs above AdCount, or made before a campaign exists, are silently
            // ignored.
            if(campaign != null)
                if(campaign.AdCount >= id)
                    campaign.RequestCachingForID(id);
        }

        internal float GetSessionLength() {
            // Delegates to the session, so it needs a platform step that created one.
            return session.GetSessionLength();
        }

    }
}
