using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
    // Jobs 1-4: start-up, the menu, the news panel and the version check, built by the Player's scripts.
    public class StartupTests
    {
        /// <summary>
        /// Every test begins with Reset(), because PlayerData, ServerSettings and MasterList are
        /// statics shared by all tests.
        /// </summary>
        public StartupTests()
        {
            Reset();
        }

        // Frames paced to real time until done holds, so downloads can land.
        static void Until(Func<bool> done) => World.Until(done, 500, 10);

        /// <summary>
        /// Writes a profile with known values and then clears them in memory. The later asserts can
        /// therefore only pass if start-up loads them back from the file.
        /// </summary>
        static void SaveProfile()
        {
            PlayerData.credits = 250;
            PlayerData.xpa.AddToXP(new List<XPAccumulate> { new XPAccumulate(1000, "Match", 1, 0) });
            PlayerData.codesUsed_new.Add("WELCOME-100");
            ServerSettings.settings["fmo"] = "77";
            SaveLoad.Save();
            // The values set above are now on disk only.
            PlayerData.SetupNewPlayerSave();
            ServerSettings.settings = new Dictionary<string, string>();
        }

        [Fact]
        public void StartUpLoadsTheSavedProfileAndRegistersTheTeams()
        {
            SaveProfile();
            // a squad row with a blank number is left out
            string squad = Path.Combine(Dir, "squad.csv");
            // Appends a row whose fifth field is blank, after the bundled squad file.
            File.WriteAllText(squad, File.ReadAllText("001_Provider/data/squad.csv") + "111,Bad,Row,R,,64,73,65,bat,Lmed,120,39,38,,20,Alderland,1\n");

            Program.Script("stubs/Player/teams.txt");
            Run("set Teams TeamsData dataFile file:" + squad);
            Until(() => MasterList.teamDatabase != null);

            Assert.Equal(250, PlayerData.credits);
            Assert.Equal(1000, PlayerData.xpa.GetXP());
            Assert.Equal(new[] { "WELCOME-100" }, PlayerData.codesUsed_new);
            Assert.Equal("77", ServerSettings.settings["fmo"]);
            Team practice = MasterList.GetTeam(23);
            Assert.Equal("Practice Blues", practice.info.name);
            Assert.Equal(11, practice.info.cricketers.Count);
            Assert.Equal("Corrbrook", practice.GetPlayer(1).lastName);
            // 541 / 7 is about 77.286; it is compared to three places because the skill is a
            // float.
            Assert.Equal(541f / 7, practice.info.battingSkill, 3);
            Assert.Equal(8, MasterList.masterList.GetLeagueFromID(1).teams.Count);
            // The 110 cricketers do not include the appended row, which is left out for its blank
            // number.
            Assert.Equal(110, DownloadTeamsData.GetAllCricketers().Count);
            // An unknown team ID gives null rather than an exception.
            Assert.Null(MasterList.GetTeam(99));
        }

        [Fact]
        public void LevelTableFallsBackToTheBundledFileAndGivesTheLevelForAnXPTotal()
        {
            // the level shown in the menu waits for the table
            PlayerData.xpa.AddToXP(new List<XPAccumulate> { new XPAccumulate(1000, "Match", 1, 0) });
            // The url names a file that is never written in Dir, so the download fails and the
            // table comes from dataFile.
            Run("new Level Text GetLevelDisplay", "new Levels DownloadLevelData",
                "set Levels DownloadLevelData dataFile file:001_Provider/data/leveling.csv",
                "set Levels DownloadLevelData url \"" + new Uri(Path.Combine(Dir, "none.csv")).AbsoluteUri + "\"");
            Until(() => PlayerData.level.loaded);
            // One more frame after the table loads lets the Level text take it up.
            Frames(1);
            Assert.Equal("5", Text("Level"));

            LevelXP l = PlayerData.level;
            // Level 1 starts at 100 XP. 1000 XP is level 5 with 350 to go, so level 6 starts at
            // 1350 and 1349 is still 5.
            Assert.Equal(0, l.GetLevelForXP(99));
            Assert.Equal(1, l.GetLevelForXP(100));
            Assert.Equal(5, l.GetLevelForXP(1349));
            Assert.Equal(350, l.GetXPToNextLevel(1000));
            // From 10450 XP the level stays at 19. Nothing is left to the next level, and the
            // requirement for level 20 reads back 10450.
            Assert.Equal(19, l.GetLevelForXP(10450));
            Assert.Equal(19, l.GetLevelForXP(50000));
            Assert.Equal((0, 10450), (l.GetXPToNextLevel(50000), l.GetLevelXPReqd(20)));
        }

        [Fact]
        public void ServerSettingsAreKeptInPrefsAndRestoredWhenTooSoonToDownloadAgain()
        {
            // Adding SCAdvertisement starts the settings download here.
            Run("new Advertisement SCAdvertisement");
            Until(() => ServerSettings.settings.ContainsKey("fmo"));

            Assert.Equal(4821, ServerSettings.GetInt(ServerSettings.FLYMOB));
            Assert.Equal("true", PlayerPrefs.GetString(ServerSettings.TORLARA));
            // The downloaded settings are kept in PlayerPrefs along with ServerSettingVersion 3.
            Assert.Equal(3, PlayerPrefs.GetInt("ServerSettingVersion"));
            Assert.Equal(2, ServerSettings.GetInt(ServerSettings.COINSMULTIPLIER));

            // A new run within ten minutes, with an older value in the saved profile.
            ServerSettings.settings["fmo"] = "1";
            SaveLoad.Save();
            Restart();
            Run("new Advertisement SCAdvertisement");
            // The prefs copy wins over the profile's older "1" because a fresh download is too
            // soon.
            Until(() => ServerSettings.settings["fmo"] == "4821");

            // and with no saved profile
            File.Delete(SaveLoad.filePath);
            // With no profile file, the settings still come back from prefs.
            Restart();
            Run("new Advertisement SCAdvertisement");
            Until(() => ServerSettings.GetInt(ServerSettings.FLYMOB) == 4821);
        }

        [Fact]
        public void SignInLeadsToTheMenuWhichShowsTheProfile()
        {
            SaveProfile();

            // Start needs the scenes folder to load the scenes it moves to.
            Run("scenes " + Path.GetFullPath("stubs/Player/scenes"), "scene Start");
            Until(() => PlayerData.level.loaded && MasterList.teamDatabase != null);
            // Sign-in is called only after the level table and teams have loaded, so the menu it
            // opens has both.
            Run("call SignIn GooglePlayGamesFunctions SignInAutomatically");
            // The scene name changes before the Superbar texts are filled, so this also waits for
            // the credits text.
            Until(() => SceneManager.GetActiveScene().name == "Menu" && Text("Canvas/Superbar/Credits") != "");

            Assert.Equal("250 CR", Text("Canvas/Superbar/Credits"));
            Assert.Equal("5", Text("Canvas/Superbar/Level"));
            // These match the level table: 1000 XP is level 5, and 350 XP more reaches level 6.
            Assert.Equal("6", Text("Canvas/Superbar/NextLevel"));
            Assert.Equal("1000 XP", Text("Canvas/Superbar/XP"));
            Assert.Equal("350 XP", Text("Canvas/Superbar/XPToNext"));
        }

        [Fact]
        public void AChangeThroughTheLoadingSceneEndsInTheNamedScene()
        {
            // The delay is 0.1 seconds, and the change goes through the loading scene rather than
            // straight to Menu.
            Run("scenes " + Scenes, "new Splash GoSceneAfterDelay", "set Splash GoSceneAfterDelay sceneName Menu",
                "set Splash GoSceneAfterDelay setLoadingLevelToo true", "set Splash GoSceneAfterDelay length 0.1");
            World.Until(() => SceneManager.GetActiveScene().name == "Menu", 100);
            // The News object shows that Menu's contents were loaded, not just its name.
            Assert.NotNull(EngineHost.Find("Canvas/News"));
        }

        [Fact]
        public void NewsPanelShowsAFreshCachedCopyPagesItAndDownloadsWhenStale()
        {
            // The prefs key is "news" followed by the url. Articles are split at "---" lines. Text
            // after "|" is the article's link, so "Second" shows without it and turns Link on.
            string key = "newshttp://news.example/temp/news.txt", cached = "First\n---\n\nSecond|http://news.example/x\n---\n\nThird\n---\n";
            // Minutes since the Unix epoch, the unit NewsDownloadTime is kept in; two hours is
            // 120.
            int now = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMinutes;
            // no cached copy and the server out of reach: the fallback is the article
            Run("include " + Path.Combine(Scenes, "Menu.txt"), $"set Canvas/News DownloadNewsText url \"{new Uri(Path.Combine(Dir, "none.txt"))}\"");
            Frames(20);
            Assert.Equal("No connection, couldn't download the news.\n", Text("Canvas/News/Article"));

            EngineHost.Reset();
            PlayerPrefs.SetString(key, cached);
            // Stamped with the current minute, the cached copy counts as fresh, so no download
            // starts.
            PlayerPrefs.SetInt("NewsDownloadTime", now);
            Program.Script("stubs/Player/scenes/Menu.txt");
            Program.Frames(2);
            DownloadNewsText news = EngineHost.Find("Canvas/News").GetComponent<DownloadNewsText>();
            Button next = EngineHost.Find("Canvas/News/Next").GetComponent<Button>();

            Assert.Equal("First\n", Text("Canvas/News/Article"));
            Assert.False(EngineHost.Find("Canvas/News/Link").activeSelf);
            news.ChangeArticle(1);
            Assert.Equal("Second", Text("Canvas/News/Article"));
            Assert.True(EngineHost.Find("Canvas/News/Link").activeSelf);
            news.ChangeArticle(1);
            // Paging past the last article stays on "Third" and makes Next non-interactable.
            news.ChangeArticle(1);
            Assert.Equal("Third\n", Text("Canvas/News/Article"));
            Assert.False(next.interactable);
            news.ChangeArticle(-1);
            Assert.Equal("Second", Text("Canvas/News/Article"));
            Assert.True(next.interactable);
            // Showing the cached copy leaves it unchanged in prefs.
            Assert.Equal(cached, PlayerPrefs.GetString(key));

            // Two hours later the copy is stale: the server stand-in's news replaces it.
            EngineHost.Reset();
            PlayerPrefs.SetInt("NewsDownloadTime", now - 120);
            Program.Script("stubs/Player/scenes/Menu.txt");
            Until(() => Text("Canvas/News/Article").StartsWith("Welcome to the new season!"));
            Assert.StartsWith("Welcome", PlayerPrefs.GetString(key));
            // A successful download stamps the time again; one minute of slack covers a minute
            // tick during the test.
            Assert.InRange(PlayerPrefs.GetInt("NewsDownloadTime"), now, now + 1);
        }

        [Theory]
        [InlineData("90|Night matches", "LATEST UPDATE IS 90", true)]
        [InlineData("82|Same again", "UP-TO-DATE", false)]
        [InlineData(null, "UPDATE CHECK FAILED", false)]
        public void VersionCheckShowsNewerEqualOrFailed(string latest, string shown, bool notified)
        {
            string f = Path.Combine(Dir, "latestupdate.txt");
            // In the null case no file is written, so the check fails.
            if (latest != null) File.WriteAllText(f, latest);
            Program.Script("stubs/Player/scenes/Menu.txt");
            Run("set Canvas/Version CheckVersionOnline url \"" + new Uri(f).AbsoluteUri + "\"");
            Until(() => Text("Canvas/Version/Text") != "");

            // The installed version is 82. The line after it is wrapped in a color tag, and the
            // notifier shows the details after "|" only for a newer version.
            Assert.StartsWith("VERSION 82\n<color='", Text("Canvas/Version/Text"));
            Assert.EndsWith(shown + "</color>", Text("Canvas/Version/Text"));
            Assert.Equal(notified, EngineHost.Find("Canvas/UpdateNotifier").activeSelf);
            Assert.Equal(notified ? "Night matches" : "", Text("Canvas/UpdateNotifier/Details"));
        }
    }
}
