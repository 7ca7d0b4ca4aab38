/*
 * Holds static callback slots for SDK notifications as private delegate fields. CampaignFetch
 * invokes the campaign-fetched callback and AdCached invokes the campaign-cached one. Each invokes
 * only when a callback is set, so raising a notification with nothing attached does nothing.
 */
using Torlara.Domain.Ads;

namespace Torlara {
    public class Events {


        public delegate void CampaignFetchedHandler();

        static CampaignFetchedHandler OnCampaignFetched;



        public delegate void CampaignCachedHandler();

        static CampaignCachedHandler OnCampaignCached;



        public delegate void CampaignNotAvailableHandler();

        static CampaignNotAvailableHandler OnCampaignNotAvailable;



        internal delegate void AdDownloadedHandler(IngameAd ad);

        static AdDownloadedHandler OnAdDownloaded;



        internal delegate void SceneLoadHandler();

        static SceneLoadHandler OnSceneLoaded;



        internal delegate void GameQuitHandler();

        static GameQuitHandler OnGameQuit;




        internal static void CampaignFetch() {
            if(OnCampaignFetched != null)
                OnCampaignFetched();
        }
        internal static void AdCached() {
            if(OnCampaignCached != null)
                OnCampaignCached();
        }
    }
}
