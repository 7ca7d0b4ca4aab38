/*
 * Computes the SDK's file and directory paths under Unity's persistent data folder, keyed by game
 * ID, and creates the directories they need. The paths are plain static fields that stay null
 * until EnsureLocalStructure runs for the first time.
 */
using System.IO;
using UnityEngine;

namespace Torlara.DataAccess {
    class LocalPaths {
        public static string mainDirectory;
        public static string torlaraDirectory;
        public static string hermesDirectory;
        public static string prophetDirectory;
        public static string artemisDirectory;
        public static string stubServerDirectory;
        public static string dataPath;
        public static string logPath;
        public static string berkleyPath;

        private static bool isInit = false;

        public static void EnsureLocalStructure(string gameID) {
            // Paths are computed only once, so a later call with another game ID keeps the first
            // ID's paths and only re-checks the directories.
            if(!isInit)
                Init(gameID);

            EnsureDirectory(torlaraDirectory);
            EnsureDirectory(hermesDirectory);
            EnsureDirectory(prophetDirectory);
            EnsureDirectory(artemisDirectory);
        }

        private static void EnsureDirectory(string directoryPath) {
            if(!Directory.Exists(directoryPath)) {
                Directory.CreateDirectory(directoryPath);
            }
        }

        private static void Init(string gameID) {
            mainDirectory = Application.persistentDataPath + "/";
            torlaraDirectory = mainDirectory + gameID+"/torlara/";
            hermesDirectory = torlaraDirectory +"hermes/";
            prophetDirectory = torlaraDirectory +"prophet/";
            artemisDirectory = torlaraDirectory +"artemis/";
            // This directory is computed but is not among those EnsureLocalStructure creates.
            stubServerDirectory = torlaraDirectory +"stubServer/";
            
            // For game ID g1 this gives <persistent data>/g1/torlara/prophet/g1.txt.
            dataPath = prophetDirectory + gameID + ".txt";
            logPath = torlaraDirectory + "logs.txt";
            berkleyPath = torlaraDirectory + "berkley.txt";
            isInit = true;
        }
    }
}
