/*
 * Reads, appends to and deletes the files at the paths in LocalPaths, which EnsureLocalStructure
 * must set up first. Session JSON is stored one record per line in the backup file, and ReadBackup
 * splits that file back into lines.
 */
using System.IO;
using Torlara.Domain.Ads;
using Torlara.Runtime.Caching;
namespace Torlara.DataAccess {

    class LocalData {
        public static BackupReadResult ReadBackup() {
            string backupFilePath = LocalPaths.dataPath;

            // A missing file is reported as not found, and any exception while reading becomes a
            // read failure.
            if(File.Exists(backupFilePath))
                try {
                    return BackupReadResult.CreateFrom(File.ReadAllText(backupFilePath).Split('\n'));
                } catch {
                    return BackupReadResult.ReadFailure();
                }

            return BackupReadResult.FileNotFound();
        }

        internal static void WriteSessionJSON(string sessionInfoJSON) {
            File.AppendAllText(LocalPaths.dataPath, sessionInfoJSON+'\n');
        }

        internal static void WriteLogs() {
            File.AppendAllText(LocalPaths.logPath, Console.GetBuilderContents());
        }

        internal static void ClearBackup() {
            if(File.Exists(LocalPaths.dataPath))
                File.Delete(LocalPaths.dataPath);
        }

        internal static void ClearStoredCampaign() {
            string[] files = Directory.GetFiles(LocalPaths.hermesDirectory);
            foreach(string filePath in files) {
                // Resetting the attributes first lets read-only files be deleted too;
                // subdirectories are left alone.
                File.SetAttributes(filePath, FileAttributes.Normal);
                File.Delete(filePath);
            }
        }
    }
}
