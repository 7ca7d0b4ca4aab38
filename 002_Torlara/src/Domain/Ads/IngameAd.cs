/*
 * Describes one downloadable ad image: where it comes from, the local file name it is saved under,
 * and its one-based ID. FromParams fills fixed defaults for everything except the ID and the
 * server path.
 */
using System;
using UnityEngine;
using Torlara.DataAccess;

namespace Torlara.Domain.Ads {

    [Serializable]
    class IngameAd {
        string serverPath;
        string fileName;
        int id;
        DateTime startDate;
        DateTime endDate;
        int frequencyCap;
        string adName;

        bool isValid;
        bool isDownloaded;

        private IngameAd() { }

        public static IngameAd FromParams(int id, string serverPath, string urlApp) {
            IngameAd ad = new IngameAd();
  
            ad.serverPath = serverPath; 
            // The file name is the last '/'-separated segment of the server path, so a/b/icon.png
            // gives icon.png; a path that ends in '/' gives an empty name.
            ad.fileName = serverPath.Split('/')[serverPath.Split('/').Length - 1];
            ad.id = id; 
            // The validity window spans a thousand years on either side of the creation time, so
            // any current time falls inside it.
            ad.startDate = DateTime.UtcNow.AddYears(-1000);
            ad.endDate = DateTime.UtcNow.AddYears(1000);
            ad.frequencyCap = 10000; 
            ad.adName = "ADNME";
            ad.isValid = true;
            ad.isDownloaded = false;

            return ad;
        }

        public string ServerPath { get => serverPath; }
        public string FileName { get => fileName; }
        public int ID { get => id; }
        /// <summary>
        /// Index is the zero-based array position, so IDs 1 to 7 map to 0 to 6.
        /// </summary>
        public int Index { get => id - 1; }
        public string LocalPath { get => LocalPaths.hermesDirectory + fileName; }

        public override string ToString() {
            return
                "Server path: " + serverPath +
                " \nFile name : " + FileName +
                " \nIs Valid : " + isValid +
                "\nID : " + id +
                " \nStart date : " + startDate +
                " \nEnd date: " + endDate +
                " \nFrequency cap : " + frequencyCap +
                " \nCampaign name : " + adName;
        }
    }
}
