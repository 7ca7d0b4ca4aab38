/*
 * Tracks one ad's image through the states Created, Downloaded, Caching and Cached, and holds the
 * loaded texture once it is cached. Cache drives the transitions, and the Is properties report the
 * current state. LocalPath adds a file URL prefix so the image can be loaded from disk.
 */
using UnityEngine;

namespace Torlara.Runtime.Caching
{
    internal class Cachable
    {
        enum State
        {
            Created,
            Downloading,
            Downloaded,
            Caching,
            Cached
        }

        Texture2D adTexture;
        string localPath;
        string campaignID;

        State state;

        internal Cachable(string localPath, string campaignID)
        {
            state = State.Created;

            this.localPath = localPath;
            this.campaignID = campaignID;
            adTexture = null;
        }

        internal void OnDownloaded()
        {
            state = State.Downloaded;
        }

        internal void OnCaching()
        {
            state = State.Caching;
        }

        internal void OnCached(Texture2D t)
        {
            adTexture = t;
            state = State.Cached;
        }

        internal string LocalPath { get { return "file:///" + localPath; } }
        internal Texture2D AdTexture { get { return adTexture; } }
        internal string CampaignID { get { return campaignID; } }

        internal bool IsDownloaded { get { return state == State.Downloaded; } }
        internal bool IsCached { get { return state == State.Cached; } }
        internal bool IsCaching { get { return state == State.Caching; } }
    }
}
