/*
 * Downloads one ad image asynchronously into the hermes directory and reports success back to the
 * campaign download resource. Before downloading, it checks that the target path resolves inside
 * that directory. The WebClient is created lazily and reused by later calls on the same executor.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;
using Torlara.DataAccess;
using Torlara.Utils;

namespace Torlara.Domain.Ads
{
    class TorlaraAdDownloadExecutor
    {
        WebClient webClient;
        public TorlaraAdDownloadExecutor() { }

        public void Download(IngameAd torlaraAdToDownload,TorlaraCampaignDownloadResource invokingCampaignDownloadResource) {

            string targetPath = LocalPaths.hermesDirectory + torlaraAdToDownload.FileName;
            if(!IsInsideDirectory(targetPath, LocalPaths.hermesDirectory)) {
                Console.Error("Ad file name is not a valid local file name: " + torlaraAdToDownload.FileName);
                return;
            }

            if(webClient == null)
                webClient = new WebClient();

            // Only completions without an error call back; a failed download produces no callback
            // and no log entry.
            webClient.DownloadFileCompleted += (sender, e) => {
                if (e.Error == null) invokingCampaignDownloadResource.AdDownloaded(torlaraAdToDownload);
            };

            webClient.DownloadFileAsync(new Uri(torlaraAdToDownload.ServerPath), targetPath);
        }

        /// <summary>
        /// Normalizes both paths and adds a trailing separator to the directory, so a sibling such
        /// as hermes2 cannot match by prefix. It also requires a longer path with a non-empty file
        /// name, so a file name of ".." or an empty one fails, and any exception counts as outside.
        /// </summary>
        private static bool IsInsideDirectory(string filePath, string directoryPath) {
            try {
                string fullDirectory = Path.GetFullPath(directoryPath);
                if(!fullDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()) && !fullDirectory.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                    fullDirectory += Path.DirectorySeparatorChar;
                string fullFile = Path.GetFullPath(filePath);
                return fullFile.Length > fullDirectory.Length
                    && fullFile.StartsWith(fullDirectory, StringComparison.Ordinal)
                    && Path.GetFileName(fullFile).Length > 0;
            } catch {
                return false;
            }
        }
    }
}
