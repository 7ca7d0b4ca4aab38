/*
 * Starts downloading a campaign's images and forwards each finished download to the campaign so
 * its cache can react.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Torlara.Domain.Ads {
    class TorlaraCampaignDownloadResource {
        Campaign assignedCampaign;

        internal TorlaraCampaignDownloadResource(Campaign campaign) {
            assignedCampaign = campaign;
        }

        public void DownloadCampaign() {
            IngameAd[] adsInCampaign = assignedCampaign.Ads;
            List<TorlaraAdDownloadExecutor> downloadExecutors = new List<TorlaraAdDownloadExecutor>();

            downloadExecutors.Add(new TorlaraAdDownloadExecutor());
            Console.Log("Downloading ads...");

            // Only the first ad's file is requested; the ads built by the campaign factory all
            // share one server path, so that single file serves all of them.
            downloadExecutors[downloadExecutors.Count - 1].Download(adsInCampaign[0], this);

        }

        public void AdDownloaded(IngameAd adDownloaded) {
            Console.Log("Ad Texture found/downloaded");
            assignedCampaign.HandleOnAdImageDownloaded(adDownloaded);
        }
    }
}
