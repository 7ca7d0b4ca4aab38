using System;
using System.IO;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The one world the tests share: the repo root, a fresh engine and profile, and the scene helpers.
    static class World
    {
        public const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static;
        public static readonly string Root = FindRoot(), Scenes = Path.Combine(Root, "stubs/Player/scenes");
        public static string Dir;

        static string FindRoot()
        {
            string root = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "Game.sln"))) root = Path.GetDirectoryName(root);
            return root;
        }

        // Run from the repo root with an empty profile in a fresh folder; hasLoaded: SaveLoad.__hasLoaded,
        // scenes: loaded scenes are built from the Player's scene scripts.
        public static void Reset(bool hasLoaded = false, bool scenes = false)
        {
            Directory.SetCurrentDirectory(Root);
            Dir = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
            EngineHost.PersistentDataPath = Dir;
            SaveLoad.filePath = Dir + "/SCHDsavefile.schd";
            Restart(hasLoaded);
            Set(typeof(Program), "sceneDir", scenes ? Scenes : null);
        }

        // A new run of the app on the same profile: a fresh engine and profile in memory, the save file stays.
        public static void Restart(bool hasLoaded = false)
        {
            EngineHost.Reset();
            // scene loads a test drove past the Player are not built in the next one
            ((System.Collections.Generic.Queue<string>)typeof(Program).GetField("loaded", Static).GetValue(null)).Clear();
            SaveLoad.__hasLoaded = hasLoaded;
            PlayerData.SetupNewPlayerSave();
            PlayerData.signedInToGoogle = false;
            PlayerData.currentTournamentType = PlayerData.TournamentType.Tournament;
            TournamentData.saveData = null;
            SeqData.sequence = null;
            MatchData.match = null;
            MasterList.teamDatabase = null;
            ServerSettings.settings = new System.Collections.Generic.Dictionary<string, string>();
            SCAdvertisement.Instance = null;
            SCAdvertisement.adsShown = 0;
            Set(typeof(TeamsData), "OnLoadedData");
            Set(typeof(SequenceStarredMatchesData), "OnDownloadedData");
            Set(typeof(SequenceStarredMatchesData), "OnSequenceLoadComplete");
        }

        public static void Set(Type t, string field, object value = null) => t.GetField(field, Static).SetValue(null, value);

        // Host-script lines, run in-process as the Player runs them.
        public static void Run(params string[] lines)
        {
            string f = Path.Combine(Dir, "host.txt");
            File.WriteAllLines(f, lines);
            Program.Script(f);
        }

        // The squads and teams prefab, given a few frames to load.
        public static void Teams()
        {
            Program.Script("stubs/Player/teams.txt");
            Wait(() => MasterList.teamDatabase != null, 5);
        }

        public static void Frames(int n) => Program.Frames(n);

        // Frames (each followed by sleep ms, so downloads can land) until done holds, at most max.
        public static bool Wait(Func<bool> done, int max = 3000, int sleep = 0)
        {
            for (int i = 0; i < max && !done(); i++)
            {
                Program.Frames(1);
                if (sleep > 0) Thread.Sleep(sleep);
            }
            return done();
        }

        public static void Until(Func<bool> done, int max = 3000, int sleep = 0) => Assert.True(Wait(done, max, sleep));

        public static T Get<T>(string path) => EngineHost.Find(path).GetComponent<T>();
        public static string Text(string path) => Get<UnityEngine.UI.Text>(path).text;
        public static string Mesh(string path) => Get<TextMesh>(path).text;
    }
}
