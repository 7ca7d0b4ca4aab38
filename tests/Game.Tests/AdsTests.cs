/*
 * Drives the game's ad and analytics code and the Torlara SDK through whole scenarios. Each test
 * steps the engine frame by frame and then checks what was logged, written to disk or shown on the
 * billboard. The constructor returns the world and the SDK's statics to a fresh state and sends
 * every log message into a shared list. Dispose hands back the log handler, proxy, ad API address,
 * console flag and culture the tests change. Has, Count, Posted and Until read that list; Start
 * and Inning build the game objects the scenarios begin with.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using Linq2Rest.Provider;
using Torlara;
using Torlara.DataAccess;
using Torlara.Domain.Ads;
using Torlara.Remote;
using Torlara.Runtime;
using Torlara.Runtime.Caching;
using Torlara.Runtime.Display;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
    // Job 20 (interstitials, analytics), jobs 22-25 (the Torlara SDK against the server stand-in
    // through http_proxy, as .ci/run sets it) and job 26 (the OData filter).
    public class AdsTests : IDisposable
    {
        /// <summary>
        /// The offline tests make this the default proxy, so the SDK's uploads and downloads fail
        /// and its failure and offline-storage paths run.
        /// </summary>
        static readonly IWebProxy Down = new WebProxy("http://127.0.0.1:9");
        /// <summary>
        /// Captured when the instance is built, so Dispose can put each one back. xUnit builds a
        /// new instance for every test, so each capture holds the state before that test.
        /// </summary>
        readonly IWebProxy proxy = WebRequest.DefaultWebProxy;
        readonly string hermes = TorlaraRemoteGlossary.hermesApi;
        readonly Action<LogType, string> print = EngineHost.LogHandler;
        readonly CultureInfo culture = CultureInfo.CurrentCulture;
        /// <summary>
        /// Every message logged during the test. The handler and every reader lock the list before
        /// touching it.
        /// </summary>
        readonly List<string> log = new List<string>();
        /// <summary>
        /// The SDK's data folder for this game inside the test directory. Tests check its hermes
        /// image, its prophet session files and logs.txt.
        /// </summary>
        readonly string torlara;
        /// <summary>
        /// Set by Start. Its material's main texture shows what the billboard displays: a Texture2D
        /// once an ad image is cached, null while it keeps the default.
        /// </summary>
        MeshRenderer billboard;

        public AdsTests()
        {
            // Reset runs first, so the captures and overrides below apply to the world it leaves.
            Reset();
            torlara = Dir + "/test-game/torlara/";
            // From here on, every message assertion in the test reads this list instead of the
            // engine console.
            EngineHost.LogHandler = (t, m) => { lock (log) log.Add(m); };
            // Zeroed so that each test's innings count starts from the first innings.
            AdAfterFirstInning.timesFinishedFirstInning = 0;
            // a fresh SDK, as in a new process, its console printed
            SDK.SetSDKState(SDK.SDKState.Uninitialized);
            // The SDK's client and LocalPaths' init flag are cleared, so Start sets them up again,
            // as a new process would.
            Set(typeof(SDK), "runtimeClient");
            Set(typeof(LocalPaths), "isInit", false);
            Set(typeof(Torlara.Console), "showConsole", true);
            // the SDK's static events: objects of earlier tests never saw OnDisable
            foreach (var t in new[] { typeof(Torlara.Events), typeof(LifecycleHelper.Events), typeof(AdDisplay.Events), typeof(Cache.Events), typeof(Campaign.Events) })
                foreach (var f in t.GetFields(Static)) f.SetValue(null, null);
        }

        public void Dispose()
        {
            // Restores what the constructor captured. The console flag is switched back off rather
            // than restored from a capture.
            EngineHost.LogHandler = print;
            WebRequest.DefaultWebProxy = proxy;
            TorlaraRemoteGlossary.hermesApi = hermes;
            Set(typeof(Torlara.Console), "showConsole", false);
            CultureInfo.CurrentCulture = culture;
        }

        /// <summary>
        /// Both match substrings, so Count("") counts every message logged so far; QuitActsByState
        /// relies on this.
        /// </summary>
        bool Has(string s) { lock (log) return log.Any(l => l.Contains(s)); }
        int Count(string s) { lock (log) return log.Count(l => l.Contains(s)); }

        // What the last session posted holds for key in its last level.
        string Posted(string key)
        {
            // The last message that contains "IMEI" counts as the last session posted. Last throws
            // if no such message has been logged.
            string session; lock (log) session = log.Last(l => l.Contains("\"IMEI\""));
            // The session text holds escaped JSON. A value is either a backslash-quoted string up
            // to the next backslash, or plain text up to the next comma; the last match, from the
            // last level, wins. For example, GPT\":1.25, yields 1.25, and t_PO_1\":\"1>2.5,3>1\"
            // yields \"1>2.5,3>1; TrimStart then leaves 1>2.5,3>1.
            return Regex.Matches(session, key + @"\\"":(\\""[^\\]*|[^,]*)").Last().Groups[1].Value.TrimStart('\\', '"');
        }

        // The seconds display 1 was seen in the last session posted: its ID>seconds pairs summed.
        float Seen() => Posted("t_PO_1").Split(',').Sum(p => float.Parse(p.Split('>')[1], CultureInfo.InvariantCulture));

        // Frames paced to real time until done holds, so downloads can land.
        void Until(Func<bool> done)
        {
            // Runs at most 4000 frames, each followed by a sleep of at least 1 ms. A wait that
            // never succeeds therefore lasts at least four seconds of real time.
            for (int i = 0; i < 4000 && !done(); i++) { EngineHost.Frame(); Thread.Sleep(1); }
            // On a timeout, the failure text is the last 15 messages. Holding the lock stops the
            // handler from adding messages while they are joined.
            lock (log) Assert.True(done(), string.Join("\n", log.TakeLast(15)));
        }

        // The game's start: SCAdvertisement fetches the server settings (plak true) and starts the SDK;
        // a billboard shows ad 1.
        void Start(string until)
        {
            var go = new GameObject("Advertisement");
            // Each object is built inactive and switched on only after its fields are set. The
            // component's enable-time code therefore already sees the game ID (and, below, the
            // billboard ID).
            go.SetActive(false);
            go.AddComponent<SCAdvertisement>().torlaraGameID = "test-game";
            go.SetActive(true);
            go = new GameObject("Billboard");
            go.SetActive(false);
            billboard = go.AddComponent<MeshRenderer>();
            go.AddComponent<AdDisplay>().ID = 1;
            go.SetActive(true);
            // The caller names the log message that marks how far the SDK's start must get before
            // the test goes on.
            Until(() => Has(until));
        }

        void Inning()
        {
            var go = new GameObject("Continue");
            go.AddComponent<OnClickGoScene>().sceneName = "Match";
            // Each call adds another Continue object and triggers its AdAfterFirstInning directly.
            // One frame then runs; the objects stay in the scene.
            go.AddComponent<AdAfterFirstInning>().Trigger();
            EngineHost.Frame();
        }

        [Fact]
        public void InterstitialsFollowTheServerSettings()
        {
            // settings fetched minutes ago: kept, no download
            PlayerPrefs.SetInt("ServerSettingDownloadTime", (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMinutes);
            // The settings are written straight into the table. Because of the download time
            // written just above, SCAdvertisement keeps them.
            foreach (var kv in new[] { "adv,true", "plak,false", "fmo,7", "frp,0.5", "admodulo,2", "ibfa,1" })
                ServerSettings.settings[kv.Split(',')[0]] = kv.Split(',')[1];
            new GameObject("Analytics").AddComponent<GoogleAnalyticsV4>();
            new GameObject("Advertisement").AddComponent<SCAdvertisement>();
            EngineHost.Frame();
            for (int i = 0; i < 4; i++) Inning();
            // every second innings, after the first
            Assert.Equal(2, Count("FlyMob: an interstitial of zone 7 would show"));
            Assert.Equal(2, Count("Analytics: event Ads / Interstitial / BeforeMatch = 1"));
            // With ads disabled by the player, two more innings and a direct ShowInterstitial add
            // nothing. adsShown and the would-show count both stay at 2.
            PlayerData.hasDisabledAds = true;
            Inning();
            Inning();
            SCAdvertisement.Instance.ShowInterstitial();
            Assert.Equal(2, SCAdvertisement.adsShown);
            Assert.Equal(2, Count("would show"));
        }

        [Fact]
        public void CampaignFromTheAdServerIsDownloadedAndShown()
        {
            // Start returns once ad 7 is cached. By then the image file exists and the billboard
            // holds a Texture2D.
            Start("Cached ad ID : 7");
            Assert.True(Has("Device is online on a fast connection"));
            Assert.True(Has("SDK state changed to Initialized"));
            Assert.True(File.Exists(torlara + "hermes/ad.png"));
            Assert.IsType<Texture2D>(billboard.material.mainTexture);
            // an ad address served over https stays https
            Campaign c = Campaign.CreateFromAppnextBasedServerResponse(File.ReadAllText(Root + "/stubs/Server/www/adserver.example/api/v4/hermes.json").Replace("http://adserver", "https://adserver"));
            // The stored server response is parsed with its http addresses rewritten to https. The
            // server path keeps the scheme and port, while LocalPath points into the game's hermes
            // folder.
            Assert.Equal("https://adserver.example:9500/img/ad.png", c.Ads[6].ServerPath);
            Assert.Equal("Orchard Puzzle", c.title);
            Assert.Equal(4.5f, c.rating);
            Assert.Equal("demo_campaign_1", c.Message);
            Assert.Equal(torlara + "hermes/ad.png", c.Ads[6].LocalPath);
        }

        [Fact]
        public void ViewingTimeCountsImpressionsAndThePauseUploadsTheSession()
        {
            // a device that writes numbers with a decimal comma
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            // The comma becomes the decimal separator and the point the group separator. Any
            // number formatted with the current culture would then differ from the invariant text
            // that Posted and Seen parse.
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            Start("Cached ad ID : 7");
            // 1500 frames while ad 7 is shown. The pause then posts three impressions for the
            // campaign, both in the log and in its prophet file.
            EngineHost.Frames(1500);
            EngineHost.Pause(true);
            Until(() => Has("SDK state changed to Standby"));
            Assert.True(Has("Current session info upload attempt successful."));
            Assert.True(Has("demo_campaign_1>3"));
            Assert.Contains("\"impressionsShown\":3", File.ReadAllText(torlara + "prophet/demo_campaign_1.txt"));
            Assert.True(File.Exists(torlara + "logs.txt"));
            // resumed, the SDK starts again; a campaign seen through refreshes it
            EngineHost.Pause(false);
            // Game time at resume. At the third caching it gives the seconds seen in the next
            // session.
            float resumed = Time.time;
            Until(() => Count("Cached ad ID : 7") == 2);
            // the billboard turned off and on; its campaign seen through, it shows the default until the new one
            billboard.gameObject.SetActive(false);
            billboard.gameObject.SetActive(true);
            // Consuming 100000 impressions sees the campaign through. The billboard, just
            // re-enabled, falls back to null until the SDK initialises again; its prophet file
            // then reads 10000.
            SDK.ConsumeCampaign(100000);
            Assert.Null(billboard.material.mainTexture);
            Until(() => Count("SDK state changed to Initialized") >= 3);
            Assert.Contains("\"impressionsShown\":10000", File.ReadAllText(torlara + "prophet/demo_campaign_1.txt"));
            // the next session counts each second seen once
            Until(() => Count("Cached ad ID : 7") == 3);
            float seen = Time.time - resumed;
            EngineHost.Pause(true);
            Until(() => Count("SDK state changed to Standby") == 2);
            // Display 1's posted seconds may fall at most 1 second short of the game time
            // measured, or 0.5 seconds over it.
            Assert.InRange(Seen(), seen - 1, seen + 0.5f);
        }

        [Fact]
        public void SessionKeptOfflineIsUploadedOnResume()
        {
            Start("Cached ad ID : 7");
            // Uploads now fail, so the pause keeps the session in prophet/test-game.txt.
            WebRequest.DefaultWebProxy = Down;
            EngineHost.Pause(true);
            Until(() => Has("SDK state changed to Standby"));
            Assert.True(Has("Failed to upload session data"));
            Assert.Contains("\"Game_ID\":\"test-game\"", File.ReadAllText(torlara + "prophet/test-game.txt"));
            // The captured proxy is restored. Resuming then uploads the kept sessions and removes
            // the file.
            WebRequest.DefaultWebProxy = proxy;
            EngineHost.Pause(false);
            Until(() => Has("All offline sessin uploaded successfully."));
            Assert.False(File.Exists(torlara + "prophet/test-game.txt"));
        }

        [Fact]
        public void QuitActsByState()
        {
            // Quitting before any start goes straight to Terminated and logs the direct quit. The
            // state is then set back so that Start can run.
            SDK.QuitGame();
            Assert.Equal(SDK.SDKState.Terminated, SDK.GetSDKState());
            Assert.True(Has("DIRECT UNITY QUIT"));
            SDK.SetSDKState(SDK.SDKState.Uninitialized);
            Start("Cached ad ID : 7");
            // the next level, with its billboard, played for half a second
            SceneManager.LoadScene("Next");
            EngineHost.Frame();
            var go = new GameObject("Billboard");
            go.SetActive(false);
            go.AddComponent<MeshRenderer>();
            go.AddComponent<AdDisplay>().ID = 1;
            go.SetActive(true);
            // Half a second of real time in the next level. The GPT value posted at quit must lie
            // between 0.5 and 5.
            Thread.Sleep(500);
            SDK.QuitGame();
            // The second Terminated; the first came from the quit before Start.
            Until(() => Count("SDK state changed to Terminated") == 2);
            Assert.True(Has("Current session info upload attempt successful."));
            Assert.InRange(double.Parse(Posted("GPT"), CultureInfo.InvariantCulture), 0.5, 5);
            // n counts every message. A further QuitGame once Terminated must log nothing more.
            int n = Count("");
            SDK.QuitGame();
            Assert.Equal(n, Count(""));
        }

        [Fact]
        public void AdServerDownKeepsTheDefaultAndQuitStoresTheSession()
        {
            // The ad API points at port 9 on the loopback address, so the campaign request fails
            // and Start waits for the no-ads message instead.
            TorlaraRemoteGlossary.hermesApi = "http://127.0.0.1:9/api/v4/hermes";
            Start("Server responded with no ads.");
            Assert.Null(billboard.material.mainTexture);
            SceneManager.LoadScene("Next");
            EngineHost.Frame();
            SDK.QuitGame();
            // Quitting while still Initializing leaves the state unchanged and saves the session
            // offline. The stored session holds LevelNumber 0 in doubly escaped JSON.
            Assert.Equal(SDK.SDKState.Initializing, SDK.GetSDKState());
            Assert.True(Has("Offline session save success."));
            Assert.True(File.Exists(torlara + "logs.txt"));
            Assert.Contains("\"LevelNumber\\\":\\\"0\\\"", File.ReadAllText(torlara + "prophet/test-game.txt"));
        }

        [Fact]
        public void FailedImageDownloadKeepsTheDefault()
        {
            // the network goes once the campaign is in, before its image comes
            Set(typeof(Torlara.Events), "OnCampaignFetched", (Torlara.Events.CampaignFetchedHandler)(() => WebRequest.DefaultWebProxy = Down));
            // Start returns at the download message, after the fetch handler has switched in Down.
            // The sleep and 100 frames leave time for the image download to fail, so no texture is
            // logged, no ad is cached and the billboard keeps null.
            Start("Downloading ads...");
            Thread.Sleep(300);
            EngineHost.Frames(100);
            Assert.False(Has("Ad Texture found/downloaded"));
            Assert.False(Has("Cached ad ID"));
            Assert.Null(billboard.material.mainTexture);
        }

        /// <summary>
        /// The converter writes the property names A and B into the filter exactly as they stand.
        /// </summary>
        class Item { public int A; public string B; }

        [Fact]
        public void ODataFilterFromAPredicate()
        {
            // && becomes and, > becomes gt and == becomes eq. Each comparison is wrapped in
            // parentheses and the string is quoted with single quotes.
            Assert.Equal("(A gt 3) and (B eq 'y')", new ODataExpressionConverter().Convert<Item>(x => x.A > 3 && x.B == "y"));
        }
    }
}
