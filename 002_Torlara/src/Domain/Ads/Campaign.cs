/*
 * Models one ad campaign parsed from the ad server's JSON reply and tracks how much of it has been
 * viewed. The factory fills the display fields and builds a fixed set of seven ads. The runtime
 * client then sorts them, attaches a texture cache and creates an impression buffer. Viewing time
 * passed to ConsumeCampaign accumulates in that buffer until the frequency-cap budget is used up,
 * which raises the fully-consumed notifications. SaveImpressions writes the session's impression
 * count as JSON under a file named after the campaign message.
 */
using System;
using System.Collections.Generic;

using System.Text;

using System.IO;
using UnityEngine;
using Torlara.DataAccess;
using Torlara.Runtime.Caching;
using Torlara.Utils;

namespace Torlara.Domain.Ads {
    class Campaign {
        /// <summary>
        /// A static hook raised when an impression buffer reaches its limit; it is not tied to one
        /// campaign, so every listener hears about every campaign.
        /// </summary>
        internal class Events {
            public delegate void ImpressionsFullyConsumedForIDHandler();
            public static event ImpressionsFullyConsumedForIDHandler OnImpressionsFullyConsumed;

            public static void ImpressionsFullyConsumed() {
                if(OnImpressionsFullyConsumed != null)
                    OnImpressionsFullyConsumed();
            }
        }

        public string appUrl;
        public string iconUrl;

        public string title;
        public string category;
        public string desc;
        public float rating;

        string serverDate;
        string message;

        int adCount;

        IngameAd[] torlaraAds;
        int frequencyCap;

        ShownImpressionsSet oldImpressionsSet;
        ImpressionBuffer campaignBuffer;
        Cache cache;


        internal static Campaign CreateFromAppnextBasedServerResponse(string response) {
            JSONObject jsonObject = new JSONObject(response);

            Campaign campaign = new Campaign();
            // Each value's JSON text is split on double quotes and element 1 is taken, which is
            // the text between the first pair of quotes: a value written as "4.5" yields 4.5. The
            // server must therefore send every field, rating included, as a quoted string.
            campaign.serverDate = jsonObject["serverDate"].ToString().Split('"')[1];
            campaign.message = jsonObject["message"].ToString().Split('"')[1];
            // Ad count and frequency cap are fixed here instead of being read from the reply; a
            // cap of 10000 gives a viewing budget of 100000 in ImpressionBuffer.
            campaign.adCount = 7;
            campaign.torlaraAds = new IngameAd[campaign.adCount];
            campaign.frequencyCap = 10000;
            campaign.iconUrl=jsonObject["iconUrl"].ToString().Split('"')[1];
            campaign.appUrl=jsonObject["appUrl"].ToString().Split('"')[1];

            campaign.title=jsonObject["title"].ToString().Split('"')[1];
            campaign.desc=jsonObject["desc"].ToString().Split('"')[1];
            // Invariant culture keeps '.' as the decimal separator whatever the device locale is.
            campaign.rating=float.Parse(jsonObject["rating"].ToString().Split('"')[1], System.Globalization.CultureInfo.InvariantCulture);
            campaign.category=jsonObject["category"].ToString().Split('"')[1];

            // The ads get IDs 1 to 7 and all share the icon URL as their server path, so every one
            // of them resolves to the same image file.
            for(int i = 0; i < campaign.adCount; i++)
                campaign.torlaraAds[i] = IngameAd.FromParams(i + 1, campaign.iconUrl, campaign.appUrl);

            return campaign;
        }

        internal void InjectCache(Cache cache) {
            Console.Log("Creating ad texture cache...");
            this.cache = cache;
            // The cache field is set only here, so the cache-forwarding methods below need this to
            // have run first.
            this.cache.UseCampaign(this);
        }

        internal void ClearCache() {
            if(cache != null)
                cache.Clear();
        }

        internal void CheckForInconsistencies() {
            EnsureAdOrder();
        }

        /// <summary>
        /// A pairwise swap sort by ascending ID, so that array position matches Index (ID - 1); ads
        /// from the factory are already in order and cause no swaps.
        /// </summary>
        void EnsureAdOrder() {
            IngameAd ad;
            for(int i = 0; i < torlaraAds.Length - 1; i++)
                for(int j = i + 1; j < torlaraAds.Length; j++)
                    if(torlaraAds[i].ID > torlaraAds[j].ID) {
                        ad = torlaraAds[i];
                        torlaraAds[i] = torlaraAds[j];
                        torlaraAds[j] = ad;
                    }
        }

        internal void CreateRuntimeObjects() {
            // Until this runs, ConsumeCampaign and SaveImpressions do nothing because the buffer
            // is null.
            campaignBuffer = ImpressionBuffer.FromCampaign(this);
        }

        internal void ConsumeCampaign(float viewDuration) {
            if(campaignBuffer != null)
                campaignBuffer.Consume(viewDuration);
        }

        internal void SaveImpressions() {

            if(campaignBuffer == null)
                return;

            // WriteAllText replaces any earlier file with this name, and write errors are logged
            // and then swallowed.
            string filePath = LocalPaths.prophetDirectory + message + ".txt";
            ShownImpressionsSet set = ShownImpressionsSet.CreateForThisSession(oldImpressionsSet, campaignBuffer);


            try {
                File.WriteAllText(filePath, set.ToString());
            } catch {
                Console.Log("Could not write updated impressions file.");
            }
        }


        internal IngameAd[] Ads { get => torlaraAds; }
        internal int AdCount { get => adCount; }
        internal string Message { get => message; }

        internal bool IsEmpty {
            get {
                if(this.Ads == null || this.Ads.Length == 0)
                    return true;

                return false;
            }
        }
        internal int FrequencyCap { get => frequencyCap; }

        internal Cachable GetCachableByID(int id) {
            return cache.GetCachableByID(id);
        }

        internal bool IsAdCachedForID(int id) {
            return cache.IsAdCachedForID(id);
        }

        internal void RequestCachingForID(int id) {
            cache.RequestCachingForID(id);
        }

        /// <summary>
        /// Passes the zero-based Index, while the other forwarding methods take one-based IDs.
        /// </summary>
        internal void HandleOnAdImageDownloaded(IngameAd ad) {
            cache.HandleOnAdImageDownloaded(ad.Index);
        }


        public override string ToString() {
            StringBuilder stringBuilder = new StringBuilder();
            // The message is followed directly by the first ad's multi-line text, with no
            // separator between them.
            stringBuilder.Append(message);
            for(int i = 0; i < torlaraAds.Length; i++) {
                stringBuilder.Append(torlaraAds[i].ToString());
                stringBuilder.Append('\n');
            }

            return stringBuilder.ToString();
        }


        /// <summary>
        /// Measures viewing in the units passed to Consume, with ten units counted as one
        /// impression.
        /// </summary>
        private class ImpressionBuffer {
            private float durationAvailable;
            private float durationSeen;
            public string campaignMessage;

            private ImpressionBuffer() { }

            public static ImpressionBuffer FromCampaign(Campaign campaign) {
                // The budget is frequencyCap * 10, e.g. 10000 * 10 = 100000 units, or 10000
                // impressions.
                return new ImpressionBuffer() {
                    durationAvailable = campaign.FrequencyCap * 10,
                    durationSeen = 0,
                    campaignMessage = campaign.message
                };
            }

            public void Consume(float duration) {
                // Once the budget is full, later calls return at once, so the notifications below
                // fire only on the call that crosses the limit.
                if(durationSeen >= durationAvailable)
                    return;

                this.durationSeen += duration;

                if(durationSeen >= durationAvailable) {
                    // Clamping holds the total at the budget: with 99995 seen, adding 20 stores
                    // 100000, not 100015.
                    durationSeen = durationAvailable;

                    SDK.OnCampaignFullyConsumed();
                    Events.ImpressionsFullyConsumed();
                }
            }

            /// <summary>
            /// Integer truncation drops partial impressions, so 25 units seen counts as 2.
            /// </summary>
            public int ImpressionsSeenThisSession { get => (int)(durationSeen / 10); }
        }

        private class ShownImpressionsSet {
            public string sessionEndTimeStamp;
            public string campaignMessage;
            public int impressionsShown;

            private ShownImpressionsSet() { }

            /// <summary>
            /// With an earlier set, its message and timestamp are kept and this session's
            /// impressions are added to its total; otherwise a new set is stamped with the current
            /// time in milliseconds.
            /// </summary>
            public static ShownImpressionsSet CreateForThisSession(ShownImpressionsSet oldImpressionSet, ImpressionBuffer currentSessionBuffer) {
                ShownImpressionsSet set = new ShownImpressionsSet();
                if(oldImpressionSet != null) {
                    set.campaignMessage = oldImpressionSet.campaignMessage;
                    set.sessionEndTimeStamp = oldImpressionSet.sessionEndTimeStamp;
                    set.impressionsShown = oldImpressionSet.impressionsShown + currentSessionBuffer.ImpressionsSeenThisSession;
                } else {
                    set.campaignMessage = currentSessionBuffer.campaignMessage;
                    set.sessionEndTimeStamp = BerkleyTime.GetUTCNowInMilliseconds().ToString();
                    set.impressionsShown = currentSessionBuffer.ImpressionsSeenThisSession;
                }

                return set;
            }

            internal string ToString() {
                // Produces a JSON object with the keys dateOfImpressions, campaignMessage and
                // impressionsShown, where dateOfImpressions holds the session-end timestamp.
                return MiniJSON.Serialize(ToDictionary());
            }

            Dictionary<string, object> ToDictionary() {
                var dictionary = new Dictionary<string, object>();
                dictionary.Add("dateOfImpressions", sessionEndTimeStamp);
                dictionary.Add("campaignMessage", campaignMessage);
                dictionary.Add("impressionsShown", impressionsShown);

                return dictionary;
            }
        }
    }
}
