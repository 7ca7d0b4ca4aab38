/*
 * Loads downloaded ad images from disk into textures, one at a time. UseCampaign builds one
 * Cachable per ad, and once the image download is reported, every ad is marked downloaded and its
 * ID queued. An updater running twice a second looks at the head of the queue: it drops the ID if
 * already cached, or starts a coroutine that loads the file. On success that coroutine stores the
 * texture, dequeues the ID and raises Events.AdCached. IDs are 1-based throughout and map to index
 * ID - 1.
 */
using System.Collections;
using System.Collections.Generic;
using Torlara.Utils;
using UnityEngine;

namespace Torlara.Runtime.Caching
{
    internal class Cache
    {
        public class Events
        {
            internal delegate void AdCachedEventHandler(int id, Cachable cachable);

            /// <summary>
            /// Static, so subscribers hear about every Cache instance; AdDisplay handlers
            /// unsubscribe once their own ID arrives.
            /// </summary>
            internal static event AdCachedEventHandler OnAdCached;

            internal static void AdCached(int id, Cachable cachable)
            {
                Torlara.Events.AdCached();
                if (OnAdCached != null)
                {
                    OnAdCached(id, cachable);
                }
            }
        }

        Task updaterTask;
        CoRoutine cachingCoRoutine;

        /// <summary>
        /// Queue of 1-based IDs waiting for caching; the head is the ID being worked on and is
        /// removed only once cached.
        /// </summary>
        List<int> requestedIDs;
        Cachable[] cachables;

        internal Cache()
        {
            requestedIDs = new List<int>();
            // The updater runs from construction, before any campaign exists, and idles while the
            // queue is empty.
            StartUpdater();

            LifecycleHelper.Events.OnLifecycleQuit += HandleOnLifecycleQuit;
        }

        internal void UseCampaign(Torlara.Domain.Ads.Campaign campaign)
        {
            CreateCachables(campaign);
        }

        internal void Clear()
        {
            // Drops all cachables and queued IDs; the updater keeps running and idles until a new
            // campaign is used.
            cachables = null;
            requestedIDs.Clear();
        }

        void CreateCachables(Torlara.Domain.Ads.Campaign campaign)
        {
            var ads = campaign.Ads;
            int length = campaign.AdCount;

            // Replaces any earlier array; every ad starts in Created and takes the campaign's
            // Message as its campaign ID.
            cachables = new Cachable[length];

            for (int i = 0; i < length; i++)
            {
                cachables[i] = new Cachable(ads[i].LocalPath, campaign.Message);
            }
        }

        internal void HandleOnAdImageDownloaded(int index)
        {
            // This ignores index and marks every ad: a campaign's ads share the one downloaded image.
            for (int i = 0; i < cachables.Length; i++)
            {
                cachables[i].OnDownloaded();
                // Queues IDs 1 through Length; for example, three ads queue 1, 2 and 3.
                requestedIDs.Add(i + 1);
            }
        }

        internal void HandleOnLifecycleQuit()
        {
            LifecycleHelper.Events.OnLifecycleQuit -= HandleOnLifecycleQuit;
            Terminate();
        }

        void StartUpdater()
        {
            if (updaterTask != null && updaterTask.Running)
            {
                return;
            }

            updaterTask = new Task(Updater(2), false);
            updaterTask.Start();
        }

        void StopUpdater()
        {
            if (updaterTask != null && updaterTask.Running)
            {
                updaterTask.Stop();
                updaterTask = null;
            }
        }

        IEnumerator Updater(float frequency)
        {
            // Example: a frequency of 2 gives a pass every 0.5 seconds.
            float duration = 1 / frequency;
            while (true)
            {
                if (requestedIDs.Count != 0)
                {
                    int indexToCache = requestedIDs[0] - 1;
                    Cachable cachable = cachables[indexToCache];

                    // A duplicate request of an ID already cached is dropped from the head.
                    if (cachable.IsCached)
                    {
                        requestedIDs.RemoveAt(0);
                    }
                    else if (cachable.IsDownloaded && !cachable.IsCached && !cachable.IsCaching)
                    {
                        cachingCoRoutine = new CoRoutine();
                        cachingCoRoutine.LazyCreate(ProcessCachingRequest(),
                                                    "AdLoadForIndex : " + requestedIDs[0],
                                                    true);
                    }
                }

                yield return new UnityEngine.WaitForSeconds(duration);
            }
        }

        IEnumerator ProcessCachingRequest()
        {
            // Reads the queue head again instead of taking a parameter; the updater starts this
            // only while that head ID is downloaded and not cached or caching.
            int indexToBeCached = requestedIDs[0] - 1;
            int idToBeCached = indexToBeCached + 1;
            Console.Log("Caching ad ID : " + idToBeCached);
            cachables[indexToBeCached].OnCaching();

            WWW imageLoader = new WWW(cachables[indexToBeCached].LocalPath);
            yield return imageLoader;

            if (string.IsNullOrEmpty(imageLoader.error))
            {
                Texture2D loadedTexture = imageLoader.textureNonReadable;

                cachables[indexToBeCached].OnCached(loadedTexture);
                // Dequeued only on success; on failure the ID stays at the head.
                requestedIDs.RemoveAt(0);
                Console.Log("Cached ad ID : " + idToBeCached);
                Events.AdCached(idToBeCached, cachables[indexToBeCached]);
            }
            else
            {
                // Going back to Downloaded leaves the ID at the head, so the next updater pass
                // starts another load of the same ID.
                cachables[indexToBeCached].OnDownloaded();
                Console.Error("Error caching from drive for ID " + idToBeCached);
            }
        }

        void Terminate()
        {
            Console.Log("Torlara cache terminating...");
            StopUpdater();
            requestedIDs.Clear();
        }

        internal bool IsAdCachedForID(int id)
        {
            if (cachables == null) return false;
            // IDs are 1-based; an ID of 0 or above the ad count throws IndexOutOfRangeException
            // rather than returning false.
            if (cachables[id - 1] == null) return false;

            return cachables[id - 1].IsCached;
        }

        internal Cachable GetCachableByID(int id)
        {
            if (cachables != null && cachables[id - 1] != null)
            {
                return cachables[id - 1];
            }
            return null;
        }

        /// <summary>
        /// Duplicate requests are allowed; the updater drops the extra ones once the ID is cached.
        /// </summary>
        internal void RequestCachingForID(int id)
        {
            // Only Downloaded ads are queued; a request made before the download, or while the ad
            // is Caching or Cached, is ignored.
            if (cachables != null && cachables[id - 1].IsDownloaded)
            {
                requestedIDs.Add(id);
            }
        }
    }
}
