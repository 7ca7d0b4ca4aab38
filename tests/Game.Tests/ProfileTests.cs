/*
 * Plays the profile, team shop, codes, options, saves, sign-in, feedback, screenshot and two-seat
 * chase flows. Each test loads scenes the game builds, calls the components' own methods, then
 * reads back texts, active flags, files and saved state. The constructor resets the world with a
 * loaded save, sends log messages into a list, clears the code manager's data and the Play Games
 * and Boombox instances, and loads the teams. Dispose returns the log handler and working
 * directory and deletes the test directory. Scene points Program at the scene scripts before each
 * load; SignIn builds a fresh platform whose player name comes from an environment variable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.World;

namespace Game.Tests
{
    // Jobs 13-19: achievements, leaderboards, buying a team, codes, settings, saves, mail, screenshot,
    // the two-player chase; the scenes are the Player's scene scripts.
    public class ProfileTests : IDisposable
    {
        /// <summary>
        /// Messages logged during the test; the sign-in, leaderboard and multiplayer tests search
        /// it.
        /// </summary>
        readonly List<string> log = new List<string>();
        /// <summary>
        /// Captured when the instance is built and put back in Dispose.
        /// </summary>
        readonly Action<LogType, string> console = EngineHost.LogHandler;

        public ProfileTests()
        {
            // Reset runs first, so the overrides below apply to the world it leaves.
            Reset(hasLoaded: true);
            EngineHost.LogHandler = (t, m) => log.Add(m);
            // The codes are cleared and marked as not downloaded, so the first Options scene loads
            // them anew. The code test repeats this after its restart.
            UnlockCodeManager.hasDownloadedData = false;
            Set(typeof(UnlockCodeManager), "codes");
            // Both instances are cleared, so each test builds its own. SignIn clears the platform
            // instance again before every sign-in.
            Set(typeof(PlayGamesPlatform), "instance");
            Set(typeof(Boombox), "instance");
            Teams();
        }

        public void Dispose()
        {
            EngineHost.LogHandler = console;
            // The working directory goes back to Root before Dir is deleted with its contents. The
            // screenshot test switches it to Dir.
            Directory.SetCurrentDirectory(Root);
            Directory.Delete(Dir, true);
        }

        // Loads a scene built by its Player scene script, as the game's scene change does.
        void Scene(string name, int frames = 2)
        {
            // Set again on every call, because the multiplayer test clears Program's scene
            // directory before checking invites.
            Set(typeof(Program), "sceneDir", Scenes);
            UnityEngine.SceneManagement.SceneManager.LoadScene(name);
            // Two frames by default. The leaderboard test passes 10 and the team and match-end
            // loads pass 3.
            Program.Frames(frames);
        }

        /// <summary>
        /// activeSelf is the object's own flag, whatever its parents' state.
        /// </summary>
        static bool Active(string path) => EngineHost.Find(path).activeSelf;

        static void SignIn(string name = "Player")
        {
            // The platform takes the player's name from this variable. With an empty name, sign-in
            // is declined, as the sign-in test shows.
            Environment.SetEnvironmentVariable("GPG_PLAYER_NAME", name);
            // A fresh instance, so the name is read again.
            Set(typeof(PlayGamesPlatform), "instance");
            new GameObject("SignIn").AddComponent<GooglePlayGamesFunctions>().SignInAutomatically();
        }

        [Fact]
        public void ProfileListsAchievementsTrophiesAndCricketers()
        {
            // Trophy(1, 12, 0) appears in the list as the World Cup won by Corvania.
            PlayerData.trophies.Add(new Trophy(1, 12, 0));
            // Half of the Fifty achievement. Under its name, Halfway Milestone, it shows as 50%.
            PlayerData.ach.SetAchievement(GPGStr.ach_Fifty, 0.5);

            Scene("Profile");

            Assert.Equal("50%", Text("Canvas/Achievements/ACH_Halfway Milestone/Percent"));
            Assert.Equal("Score a Fifty with a batter", Text("Canvas/Achievements/ACH_Halfway Milestone/Description"));
            Assert.Equal("Halfway Milestone", PlayerData.ach.achievements.Last().achievementName);
            Assert.Contains("Halfway Milestone: Score a Fifty with a batter, status: 50%\n", Text("Canvas/AchievementText"));
            Assert.Equal("World Cup", Text("Canvas/Trophies/ACH_1/Tournament"));
            Assert.Equal("Corvania", Text("Canvas/Trophies/ACH_1/Team"));
            // 111 rows before any filter.
            Assert.Equal(111, EngineHost.Find("Canvas/Players").transform.childCount);

            // Filtering by a team name leaves one row per cricketer of that team, plus one further
            // child.
            Get<CreatePlayerList>("Canvas/Players").SetListFilter("Corvania");
            Program.Frames(1);

            Transform list = EngineHost.Find("Canvas/Players").transform;
            List<Cricketer> squad = DownloadTeamsData.GetAllCricketers("Corvania");
            Assert.Equal(squad.Count + 1, list.childCount);
            Cricketer first = squad[0];
            // Each row is named Cricketer_ followed by the id and has Name and Kit children; the
            // kit number is shown after a #.
            Assert.Equal(first.firstName + " " + first.lastName, Text("Canvas/Players/Cricketer_" + first.id + "/Name"));
            Assert.Equal("#" + first.kitNumber, Text("Canvas/Players/Cricketer_" + first.id + "/Kit"));
        }

        [Fact]
        public void ABattersWorldT20ScoreReachesTheLeaderboardCard()
        {
            SignIn();
            new GameObject("Analytics").AddComponent<GoogleAnalyticsV4>();
            TeamInfo home = MasterList.GetTeam(12).info, away = MasterList.GetTeam(13).info;
            MatchData.match = new Match("World T20 2016", new TournamentTeam(home), new TournamentTeam(away), 20, 0, 0) { difficulty = Match.DifficultyMode.Legend, accumulatedXP = new List<XPAccumulate>() };
            MatchData.match.innings.Add(new Inning(home, away));
            Batter batter = MatchData.match.GetInning().chasingStats.batters[0];
            GameObject referee = new GameObject("Referee");
            // Kept inactive. The referee component is only passed to ScoreRuns as the umpire.
            referee.SetActive(false);
            MatchReferee umpire = referee.AddComponent<MatchReferee>();
            // Nine sixes by the first batter make 54 runs off 9 balls. That becomes the uploaded
            // score 54 with metadata id-9, and the card's "54 (9)" and strike rate 600.00 (54 / 9
            // × 100).
            for (int i = 0; i < 9; i++)
            {
                batter.ScoreRuns(6, umpire);
                batter.EndBall(false);
            }

            // the best score goes up and comes back through today's leaderboard
            GooglePlayGamesFunctions.UploadBestScores();
            // Loading the board fills topPlayersToday and myHighScoreToday for that leaderboard
            // ID. Its first entry is the batter's uploaded score under the name "Player".
            GooglePlayGamesFunctions.LoadWorldT20LeaderboardData(GPGStr.leaderboard_CWC_HighestBatterScore);
            GooglePlayGamesFunctions.ScoreWithUser best = GooglePlayGamesFunctions.topPlayersToday[GPGStr.leaderboard_CWC_HighestBatterScore][0];
            Assert.Equal(54, best.score.value);
            Assert.Equal(batter.GetCricketer().id + "-9", best.score.metadata);
            Assert.Equal("Player", GooglePlayGamesFunctions.myHighScoreToday[GPGStr.leaderboard_CWC_HighestBatterScore].profile.userName);

            // Ten frames give the Profile scene time to fill the leaderboard card.
            Scene("Profile", 10);

            Assert.Equal("Player", Text("Canvas/Leaderboard/User"));
            Assert.Equal(batter.GetCricketer().firstName, Text("Canvas/Leaderboard/First"));
            Assert.Equal(batter.GetCricketer().lastName, Text("Canvas/Leaderboard/Last"));
            Assert.Equal("54 (9)", Text("Canvas/Leaderboard/Score"));
            Assert.Equal("S/R: 600.00", Text("Canvas/Leaderboard/StrikeRate"));
            Assert.Equal(12, Get<TeamChooseDisplay>("Canvas/Leaderboard").team.info.ID);
            LeaderboardBatterStatObject stats = Get<UI_WorldT20BatterStats>("Canvas/Leaderboard").thisGuyStats;
            Assert.Equal(Match.DifficultyMode.Legend, stats.difficulty);
            Assert.Equal(12, stats.opponentID);

            // another account on this device, with no score today beside the player's: the load still completes
            typeof(PlayGamesLocalUser).GetField("name", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(PlayGamesPlatform.Instance.localUser, "Rival");
            bool loaded = false;
            // The third argument is the completion callback. It has already run when the call
            // returns, so the assertion right after needs no frames.
            GooglePlayGamesFunctions.LoadWorldT20LeaderboardData(GPGStr.leaderboard_CWC_HighestBatterScore, null, () => loaded = true);
            Assert.True(loaded);

            // its untagged score heads the board: the card shows nothing
            PlayGamesPlatform.Instance.ReportScore(60, GPGStr.leaderboard_WorldT20Batters, "", ok => { });
            Scene("Profile", 10);
            Assert.Equal("", Text("Canvas/Leaderboard/User"));
            Assert.DoesNotContain(log, l => l.Contains("IndexOutOfRange"));
        }

        [Fact]
        public void TheBestScoreAndAchievementsEarnedSignedOutReachPlayGamesAtSignIn()
        {
            // a chase won without losing a wicket, a quarter of the career runs and a best score of 54, while signed out
            PlayerData.SetAchievement(true, GPGStr.ach_hasWonWithoutLosingWicket, 100, success => { });
            PlayerData.ach.SetAchievement(GPGStr.ach_Runmaker, 0.25);
            PlayerData.statistics.highestScore = 54;
            Assert.Equal(1, PlayerData.ach.achievements.Find(a => a.achievementName == "Credit to the Openers").completion);

            SignIn();
            var progress = (Dictionary<string, double>)typeof(PlayGamesPlatform).GetField("progress", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PlayGamesPlatform.Instance);
            Assert.Equal(100, progress[GPGStr.ach_hasWonWithoutLosingWicket]);
            // Sign-in pushes the local progress as percentages: Fifty at 0, and Runmaker at 25
            // from the local 0.25, which itself stays 0.25.
            Assert.Equal((0, 25), (progress[GPGStr.ach_Fifty], progress[GPGStr.ach_Runmaker]));
            Assert.Equal(0.25, PlayerData.ach.achievements.Find(a => a.GPGID == GPGStr.ach_Runmaker).completion);

            // the match end's leaderboard: the leader and the next
            Run("new Board/Leader/Score Text", "new Board/Leader BatterScoreCircle", "set Board/Leader BatterScoreCircle score @Board/Leader/Score",
                "new Board/Next/Score Text", "new Board/Next BatterScoreCircle", "set Board/Next BatterScoreCircle score @Board/Next/Score",
                "new Board BatterHighScoreLeaderboard", "set Board BatterHighScoreLeaderboard leader @Board/Leader", "set Board BatterHighScoreLeaderboard top5[0] @Board/Next");
            Program.Frames(1);
            Assert.Equal(("54", ""), (Text("Board/Leader/Score"), Text("Board/Next/Score")));
        }

        [Fact]
        public void SignInFollowsTheAutoSignInSettingAndSignsOut()
        {
            // The finally clears the variable even if an assertion fails, so later sign-ins start
            // with no name.
            try
            {
                Scene("Profile");
                GooglePlayGamesFunctions gpg = Get<GooglePlayGamesFunctions>("Canvas/SignIn");
                // An empty name and a fresh instance, so the next sign-in is declined.
                Environment.SetEnvironmentVariable("GPG_PLAYER_NAME", "");
                Set(typeof(PlayGamesPlatform), "instance");

                // a declined first sign-in turns auto sign-in off
                gpg.SignInAutomatically();
                Assert.False(PlayerData.signedInToGoogle);
                Assert.Equal(1, SettingsOptions.GetSettingValue("AutoSignInDisabled", -99));
                Assert.True(Active("Canvas/SignInFailed"));
                EngineHost.Find("Canvas/SignInFailed").SetActive(false);

                // the next launch, with no platform active, does not ask, and moves on to a nameless player
                Social.Active = null;
                gpg.SignInAutomatically();
                Program.Frames(20);
                Assert.Equal("", Text("Canvas/PlayerName"));
                Assert.DoesNotContain(log, l => l.Contains("NullReferenceException"));
                Assert.Contains("AUTO SIGN IN DISABLED", log);

                // the profile's button signs in; pressed again it just moves on
                Environment.SetEnvironmentVariable("GPG_PLAYER_NAME", "Tester");
                Set(typeof(PlayGamesPlatform), "instance");
                gpg = Get<GooglePlayGamesFunctions>("Canvas/SignIn");
                // The button's SignIn signs in as Tester, writes the auto sign-in setting back to
                // 0 and shows the name. Pressed again while signed in, it leaves the failure panel
                // hidden.
                gpg.SignIn();
                Program.Frames(20);
                Assert.True(PlayerData.signedInToGoogle);
                Assert.Equal(0, SettingsOptions.GetSettingValue("AutoSignInDisabled", -99));
                Assert.Equal("Tester", Text("Canvas/PlayerName"));
                Get<GooglePlayGamesFunctions>("Canvas/SignIn").SignIn();
                Assert.False(Active("Canvas/SignInFailed"));

                // Signing out clears the flag and the platform's user name.
                Get<GooglePlayGamesFunctions>("Canvas/SignIn").SignOut();
                Assert.False(PlayerData.signedInToGoogle);
                Assert.Equal("", PlayGamesPlatform.Instance.localUser.userName);
            }
            finally { Environment.SetEnvironmentVariable("GPG_PLAYER_NAME", null); }
        }

        [Fact]
        public void BuyingATeamNeedsItsPriceInCredits()
        {
            // 150 credits are saved, against a team costing 200. The buy dialog shows both amounts
            // and selects team 15.
            PlayerData.credits = 150;
            SaveLoad.Save();
            Scene("ChooseTeam", 3);
            ChoosePlayerTeam picker = Get<ChoosePlayerTeam>("Canvas/Picker");
            SetTeamsChange shop = Get<SetTeamsChange>("Canvas/Picker");
            int shown = picker.teamIndex;
            Assert.True(Active("Canvas/Carousel/FennickIsles/Lock"));

            Get<ChooseTeamCarousel>("Canvas/Carousel/FennickIsles").TryUnlockTeam();
            Assert.Equal("200 CR", Text("Canvas/Buy/Cost"));
            Assert.Equal("Unlock Fennick Isles?", Text("Canvas/Buy/Heading"));
            Assert.Equal("YOU HAVE\n150 CR", Text("Canvas/Buy/Cash"));
            Assert.Equal(15, picker.GetChosenTeam().info.ID);

            // Completing with too few credits shows the shortfall dialog and closes the buy panel.
            // Credits, purchases and the shown team all stay as they were.
            shop.CompleteUnlockTeam();
            Assert.Equal("Not enough CR", Text("Canvas/Superbar/Dialog/Body"));
            Assert.Equal(150, PlayerData.credits);
            Assert.Empty(PlayerData.purchasedTeams);
            Assert.Equal(shown, picker.teamIndex);
            Assert.False(Active("Canvas/Buy"));

            // With 250 credits, cancelling still leaves the shown team unchanged. Completing then
            // charges 200, leaving 50, and lifts only team 15's lock.
            PlayerData.credits = 250;
            shop.TryUnlockTeam(15);
            shop.CancelUnlockTeam();
            Assert.Equal(shown, picker.teamIndex);
            Assert.False(Active("Canvas/Buy"));

            shop.TryUnlockTeam(15);
            shop.CompleteUnlockTeam();
            Program.Frames(1);
            Assert.Equal("PURCHASED Fennick Isles", Text("Canvas/Superbar/Dialog/Header"));
            Assert.Equal(50, PlayerData.credits);
            Assert.Equal(15, picker.GetChosenTeam().info.ID);
            Assert.False(Active("Canvas/Carousel/FennickIsles/Lock"));
            Assert.True(Active("Canvas/Carousel/Halvoria/Lock"));
            // The profile is cleared and the file reloaded, which shows that the balance and the
            // purchase were saved.
            PlayerData.SetupNewPlayerSave();
            SaveLoad.Load();
            Assert.Equal(50, PlayerData.credits);
            Assert.Equal(new[] { 15 }, PlayerData.purchasedTeams);
        }

        [Fact]
        public void ACodePaysOnceAndOthersAreRefused()
        {
            Scene("Options");
            ApplyCreditCode redeem = Get<ApplyCreditCode>("Canvas/Code");
            InputField field = Get<InputField>("Canvas/Code/Field");
            // Hides the invalid marker, enters the code and triggers redemption. It returns
            // whether the marker came back on, that is, whether the code was refused.
            Func<string, bool> refused = code =>
            {
                EngineHost.Find("Canvas/Code/Invalid").SetActive(false);
                field.text = code;
                redeem.Trigger(field);
                return Active("Canvas/Code/Invalid");
            };

            // The code with a trailing space is accepted, pays 100 and clears the field. Once
            // spent, the same code in capitals is refused, as are an unknown code and an empty
            // one.
            Assert.False(refused("welcome-100 "));
            Assert.Equal("100 CR", Text("Canvas/Code/Reward/Amount"));
            Assert.True(Active("Canvas/Code/Reward"));
            Assert.Equal("", field.text);
            Assert.Equal(100, PlayerData.credits);
            Assert.True(refused("WELCOME-100"));
            Assert.True(refused("NOPE-123"));
            Assert.True(refused(""));
            Assert.Equal(100, PlayerData.credits);

            // after a restart the saved code is still spent
            PlayerData.SetupNewPlayerSave();
            SaveLoad.Load();
            UnlockCodeManager.hasDownloadedData = false;
            Set(typeof(UnlockCodeManager), "codes");
            Scene("Options");
            redeem = Get<ApplyCreditCode>("Canvas/Code");
            field = Get<InputField>("Canvas/Code/Field");
            Assert.Equal(100, PlayerData.credits);
            Assert.True(refused("WELCOME-100"));
            Assert.False(refused("NETS-250"));
            Assert.Equal(350, PlayerData.credits);
        }

        [Fact]
        public void SettingsToggleThroughTheirOptionsAndAreKept()
        {
            // The music object is built inactive and switched on once its source and one track are
            // set. The Options scene then finds it playing, shown as ON.
            GameObject music = new GameObject("Boombox");
            music.SetActive(false);
            AudioSource source = music.AddComponent<AudioSource>();
            music.AddComponent<Boombox>().audioSource = source;
            music.GetComponent<Boombox>().tracks = new[] { new AudioClip() };
            music.SetActive(true);
            Scene("Options");
            Program.Frames(1);
            Assert.True(source.isPlaying);
            Assert.Equal("ON", Text("Canvas/Music/Value"));

            // Toggle flips the stored music setting and Trigger applies it, stopping the source.
            // Toggling SFX stops the SFX source the same way.
            Get<ButtonToggleSetting>("Canvas/Music").Toggle();
            Get<UpdateBoomboxMusic>("Canvas/Music").Trigger();
            Assert.Equal("OFF", Text("Canvas/Music/Value"));
            Assert.False(source.isPlaying);
            Get<AudioSource>("Canvas/SFX").Play();
            Get<ButtonToggleSetting>("Canvas/SFX").Toggle();
            Assert.False(Get<AudioSource>("Canvas/SFX").isPlaying);
            // Change(1) on All, and camera angle 1. The graphics label then reads Low and the
            // crowd renderer is off.
            Get<ButtonToggleSetting>("Canvas/All").Change(1);
            Get<CameraCricket>("Camera").ChooseCameraAngle(1);
            Assert.Equal("Low", Mesh("Canvas/Graphics/Label"));
            Assert.False(Get<MeshRenderer>("Crowd").enabled);
            // the graphics option clicked twice: Med, then High
            EngineHost.SetMouseOver(EngineHost.Find("Canvas/Graphics"));
            for (int i = 0; i < 2; i++)
            {
                EngineHost.SetMouseButton(0, true);
                Program.Frames(1);
                EngineHost.SetMouseButton(0, false);
                Program.Frames(1);
            }
            // After two clicks from Low, the label reads High, the quality level is 4 and the
            // stored graphics preference is 2.
            Assert.Equal(("High", 4, 2), (Mesh("Canvas/Graphics/Label"), QualitySettings.GetQualityLevel(), PlayerPrefs.GetInt("graphics")));

            // a later run: the stored values come back
            EngineHost.PersistentDataPath = Dir;
            Scene("Options");
            Assert.Equal("OFF", Text("Canvas/Music/Value"));
            Assert.Equal("OFF", Text("Canvas/SFX/Value"));
            Assert.Equal(0f, AudioListener.volume);
            Assert.Equal("High", Mesh("Canvas/Graphics/Label"));
            Assert.True(Get<MeshRenderer>("Crowd").enabled);
            Assert.Equal(CameraCricket.CameraAngle.BehindBatter, Get<CameraCricket>("Camera").angle);

            Get<ButtonToggleSetting>("Canvas/Music").Toggle();
            Get<UpdateBoomboxMusic>("Canvas/Music").Trigger();
            Program.Frames(1);
            Assert.True(source.isPlaying);
            // Toggling from the restored angle stores 0.
            Get<CameraCricket>("Camera").ToggleCameraAngle();
            Assert.Equal(0, PlayerPrefs.GetInt("cameraAngle"));
        }

        [Fact]
        public void DeletingTheSaveKeepsABrokenCopyWhichTheBrowserRestores()
        {
            // with no save yet, deleting starts one
            Scene("Options");
            // Even with no file yet, deleting and saving new writes a save file.
            Get<DeleteSaveData>("Canvas/Saves/Delete").DeleteSaveFileAndSaveNew();
            Assert.True(File.Exists(SaveLoad.filePath));
            PlayerData.credits = 250;
            PlayerData.purchasedTeams.Add(15);
            // A World Cup run for team 15 and two sequences are added to the save.
            TournamentPool pool = new TournamentPool { name = "World Cup", myTeam = new TeamInfo() };
            pool.Load();
            TournamentSaveData run = new TournamentSaveData();
            run.SetMyTeam(MasterList.GetTeam(15).info);
            run.SetData(pool);
            PlayerData.AddTournamentToSave(run);
            PlayerData.AddSequenceMatches(new SequenceMatchesData { ID = "Island Tour" });
            PlayerData.AddSequenceMatches(new SequenceMatchesData { ID = "Ashes" });
            SaveLoad.Save();

            Scene("Options");
            DeleteTournamentData settings = Get<DeleteTournamentData>("Canvas/Saves/Tournaments");
            // After a reload, no tournament remains and Ashes is the only sequence left.
            settings.DeleteTournament(1);
            settings.DeleteSequence("Island Tour");
            PlayerData.SetupNewPlayerSave();
            SaveLoad.Load();
            Assert.Empty(PlayerData.currentTournaments);
            Assert.Equal("Ashes", PlayerData.currentSequenceMatches.Single().ID);

            // Deleting now keeps the old file as one BROKEN copy and starts a fresh save with 0
            // credits.
            Get<DeleteSaveData>("Canvas/Saves/Delete").DeleteSaveFileAndSaveNew();
            Assert.Equal(0, PlayerData.credits);
            Assert.Single(Directory.GetFiles(Dir, "SCHDsavefile_BROKEN_*.schd"));

            Scene("Options");
            DisplayAllSaveFileData browser = Get<DisplayAllSaveFileData>("Canvas/Saves");
            // The browser's private file list is read by reflection to find each file's index. The
            // UI numbers files from 1, so index + 1 names the row.
            FileInfo[] files = (FileInfo[])typeof(DisplayAllSaveFileData).GetField("fileInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(browser);
            int broken = Array.FindIndex(files, f => f.Name.StartsWith("SCHDsavefile_BROKEN_"));
            int current = Array.FindIndex(files, f => f.Name == "SCHDsavefile.schd");
            Assert.Equal("FILE #" + (broken + 1) + " - v13.0 - 250CR, 0XP", Text("Canvas/Saves/File" + (broken + 1) + "/Header"));
            Assert.Contains("PURCHASED TEAMS: \nFennick Isles", Text("Canvas/Saves/File" + (broken + 1) + "/Info"));
            Assert.Equal("FILE #" + (current + 1) + " - v13.0 - 0CR, 0XP", Text("Canvas/Saves/File" + (current + 1) + "/Header"));
            Assert.True(Active("Canvas/Saves/File" + (broken + 1) + "/Restore"));

            // Restoring the broken copy brings back 250 credits and team 15. The replaced save is
            // kept as one BACKUP copy.
            browser.Overwrite(broken);
            Assert.Equal(250, PlayerData.credits);
            Assert.Single(Directory.GetFiles(Dir, "SCHDsavefile_BACKUP_*.schd"));
            PlayerData.SetupNewPlayerSave();
            SaveLoad.Load();
            Assert.Equal(250, PlayerData.credits);
            Assert.Equal(new[] { 15 }, PlayerData.purchasedTeams);

            // a full disk while saving keeps the profile; restoring a file that is no save keeps the save
            SaveLoad.SaveToFile("/dev/full");
            Assert.Equal(250, PlayerData.credits);
            File.WriteAllText(Path.Combine(Dir, "notes.txt"), "no save");
            Scene("Options");
            browser = Get<DisplayAllSaveFileData>("Canvas/Saves");
            files = (FileInfo[])typeof(DisplayAllSaveFileData).GetField("fileInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(browser);
            // Restoring a text file that is no save leaves the credits at 250 after a reload.
            browser.Overwrite(Array.FindIndex(files, f => f.Name == "notes.txt"));
            PlayerData.SetupNewPlayerSave();
            SaveLoad.Load();
            Assert.Equal(250, PlayerData.credits);
        }

        [Fact]
        public void FeedbackMailNamesTheGameAndDeviceAndF9SavesAScreenshot()
        {
            // Console output is captured while Send runs and put back in finally; the mail link is
            // read from what was written.
            TextWriter console = Console.Out;
            StringWriter mail = new StringWriter();
            Console.SetOut(mail);
            try { new GameObject("Feedback").AddComponent<SendMail>().Send(); }
            finally { Console.SetOut(console); }
            // The subject is percent-encoded: %20 for spaces, %28 and %29 for parentheses, %7C for
            // bars and %2F for slashes.
            Assert.Contains("mailto:feedback@studio.example?subject=Beta%20Feedback%20%28version%2082%7CAndroid%20OS%207.0%20%2F%20API-24%20%28NRD90M%2F100%29%7CGeneric%20Handset%20GH-5%29&body=", mail.ToString());

            // With the working directory set to Dir, the screenshots land there. Dispose switches
            // back to Root before deleting Dir.
            Directory.SetCurrentDirectory(Dir);
            new GameObject("Screenshot").AddComponent<TakeScreenshot>();
            // F9 is pressed and released across frames twice, giving two files numbered 1 and 2.
            for (int i = 0; i < 2; i++)
            {
                EngineHost.SetKey(KeyCode.F9, true);
                Program.Frames(1);
                EngineHost.SetKey(KeyCode.F9, false);
                Program.Frames(1);
            }
            Assert.True(File.Exists(Path.Combine(Dir, "screenshot1.png")));
            Assert.True(File.Exists(Path.Combine(Dir, "screenshot2.png")));
        }

        [Fact]
        public void TwoSeatsChaseTheSameTargetAndTheBetterScoreWins()
        {
            SignIn();
            Scene("MultiplayerSetup");
            TournamentData.saveData = new TournamentSaveData();
            // after the scenario list: the turn still passes on, as the match runs under its own type
            PlayerData.currentTournamentType = PlayerData.TournamentType.Sequence;
            Get<GPGMultiplayerFunctions>("Multiplayer").HostMatch();
            Assert.Equal("Multiplayer_Chase_5", MatchData.match.tournamentName);
            // no tournament's match: the tournament in memory is let go
            Assert.Null(TournamentData.saveData);
            // With 23 runs in the first innings, the host chases 24, one more than the runs, the
            // same way ChaseTests passes target - 1.
            MatchData.match.SetupFirstInning(23, 4);
            // The host scores 24 and MatchEnd loads, passing the turn on.
            Chase(24);

            // seat 2 accepts: the same target, its own chase still to play
            GPGMultiplayerFunctions seat = Get<GPGMultiplayerFunctions>("Multiplayer");
            // Program's scene directory is cleared before the invite check; Scene sets it again on
            // its next call.
            Set(typeof(Program), "sceneDir");
            PlayerData.currentTournamentType = PlayerData.TournamentType.Sequence;
            // Seat 2's inbox check loads the active match: target 24, not yet started, one
            // innings.
            seat.CheckInvites();
            Assert.Contains("Play Games inbox: match_1 (Active), turn of p_2", log);
            Assert.Equal(24, MatchData.match.chaseTarget);
            Assert.False(MatchData.match.isMatchStarted);
            Assert.Single(MatchData.match.innings);
            // Seat 2 scores 13 against 24, so p_1 wins and p_2 loses, and the details show both
            // chases.
            Chase(13);

            Assert.Contains("Play Games: match_1 finished: p_1 Win, p_2 Loss", log);
            string details = Text("Canvas/Details");
            Assert.Contains("MATCH COMPLETE!: \nBATTING Stats: 24/0", details);
            Assert.Contains("VERSUS \nBATTING Stats: 13/0", details);

            // the finished match in the inbox shows both chases and is acknowledged
            seat = Get<GPGMultiplayerFunctions>("Multiplayer");
            // The first check acknowledges the finished match; the second finds no match.
            seat.CheckInvites();
            Assert.Contains("Match status is Complete\n turn complete so we acknowledge that\n MATCH COMPLETE!: \nBATTING Stats: 24/0", Text("Canvas/Details"));
            seat.CheckInvites();
            Assert.Contains("Play Games inbox: no match", log);
        }

        // A seat's chase as the referee records it, then the match end, which returns to the setup scene.
        void Chase(int runs)
        {
            Match m = MatchData.match;
            // A new innings on every call, so the chasing stats are taken from it through
            // GetInning.
            m.innings.Add(new Inning(m.chasing.team, m.defending.team));
            m.chasingStats = m.GetInning().chasingStats;
            m.isMatchStarted = true;
            m.accumulatedXP = new List<XPAccumulate>();
            // Only the first batter scores, off six balls, so the details read the runs followed
            // by /0.
            m.chasingStats.batters[0].SetScore(runs);
            m.chasingStats.batters[0].ballsFaced = 6;
            Scene("MatchEnd", 3);
        }
    }
}
