/*
 * Shows an ad on this object's renderer in place of the texture set in the editor, and measures
 * how long each texture is on screen. Enabling saves the default texture and activates. Activation
 * starts a fresh ViewableSet on the default, then shows the cachable for this display's ID, or
 * shows the default while it requests caching and waits for OnAdCached. While active, an updater
 * running ten times a second adds visible time to the current viewable and consumes campaign time
 * when that viewable is an ad. Deactivation reports the ViewableSet and drops it.
 */
using Torlara.Runtime.Display.Data;
using Torlara.Utils;
using UnityEngine;
using System.Collections;
using Torlara.Runtime.Caching;
using Torlara.Domain.Ads;

namespace Torlara.Runtime.Display
{
    public class AdDisplay : MonoBehaviour
    {
        internal class Events
        {
            internal delegate void AdDisplayActivatedHandler(AdDisplay display);
            internal delegate void AdDisplayDeactivatedHandler(int id, ViewableSet set);

            /// <summary>
            /// Static delegates, so one set of subscribers covers all displays.
            /// </summary>
            internal static AdDisplayActivatedHandler OnAdDisplayActivatedEvent;
            internal static AdDisplayDeactivatedHandler OnAdDisplayDeactivatedEvent;


            internal static void AdDisplayActivated(AdDisplay display)
            {
                if (OnAdDisplayActivatedEvent != null)
                {
                    OnAdDisplayActivatedEvent(display);
                }
            }

            
            internal static void AdDisplayDeactivated(int id, ViewableSet set)
            {
                if (OnAdDisplayDeactivatedEvent != null)
                {
                    OnAdDisplayDeactivatedEvent(id, set);
                }
            }
        }

        /// <summary>
        /// 1-based ad ID; Index gives id - 1.
        /// </summary>
        [SerializeField]
        private int id;
        /// <summary>
        /// When true, the renderer stays hidden until an ad texture arrives instead of showing the
        /// default.
        /// </summary>
        [SerializeField]
        private bool visibleOnlyOnAdLoad;
        private Texture2D _defaultTexture;
        private Renderer _renderer;

        private string _gameObjectName;

        private ViewableSet viewableSet;
        private Task updaterTask;
        /// <summary>
        /// Starts true so the first Activate runs; Activate and DeActivate each return early when
        /// already in the target state, so repeated calls do nothing.
        /// </summary>
        private bool isDeactivated = true;

        private void SubscribeToLifecycleEvents()
        {
            LifecycleHelper.Events.OnLifecyclePaused += HandleOnLifecyclePaused;
            LifecycleHelper.Events.OnLifecycleResumed += HandleOnLifecycleResumed;
            LifecycleHelper.Events.OnLifecycleQuit += HandleOnLifecycleQuit;
            LifecycleHelper.Events.OnLifecycleLevelLoaded += HandleOnLifecycleLevelLoaded;
        }

        private void UnsubscribeToLifecycleEvents()
        {
            LifecycleHelper.Events.OnLifecyclePaused -= HandleOnLifecyclePaused;
            LifecycleHelper.Events.OnLifecycleResumed -= HandleOnLifecycleResumed;
            LifecycleHelper.Events.OnLifecycleQuit -= HandleOnLifecycleQuit;
            LifecycleHelper.Events.OnLifecycleLevelLoaded -= HandleOnLifecycleLevelLoaded;
        }

        void OnEnable()
        {
            Init();
        }

        void Init()
        {
            SaveConfig();
            SubscribeToLifecycleEvents();
            Activate();
        }

        void SaveConfig()
        {
            _renderer = GetComponent<Renderer>();
            _gameObjectName = gameObject.name;
            // Captured on each enable; a main texture that is not a Texture2D gives null through
            // the as cast.
            _defaultTexture = _renderer.material.mainTexture as Texture2D;
        }

        void Activate()
        {
            if (!isDeactivated)
            {
                return;
            }
            isDeactivated = false;

            viewableSet = new ViewableSet();
            viewableSet.Include(new Viewable(_defaultTexture));
            viewableSet.ChangeToDefaultViewable();

			Cachable cachable = SDK.GetCachableForID(id);
			if (cachable != null)
			{
				SetAd(cachable.AdTexture, cachable.CampaignID);
            } else
			{
				Fallback();
                // Subscribing before the request means the cached event has a handler even if
                // caching finishes during the request.
                Cache.Events.OnAdCached += HandleOnAdCached;
                SDK.RequestCachingForID(id);
			}

            Events.AdDisplayActivated(this);
            StartUpdater();
        }

        void HandleOnAdCached(int id, Cachable cachable)
        {
            // OnAdCached fires for every ID, so only this display's own ID is accepted, after
            // which the handler unsubscribes.
            if (id == this.id)
			{
                    Cache.Events.OnAdCached -= HandleOnAdCached;
				    SetAd(cachable.AdTexture, cachable.CampaignID);
			}
        }

        void SetAd(Texture2D texture, string adName)
        {
            var newViewable = new Viewable(adName, texture);
            // The ad is added to the set and made current, so its viewing time is tracked apart
            // from the default's.
            viewableSet.Include(newViewable);
            viewableSet.SetAsCurrentViewership(newViewable);

            UpdateTextureFromCurrentViewership();
            Enable();
            // When the campaign's impressions run out, the display deactivates and then activates
            // again to look up the cachable anew.
            Campaign.Events.OnImpressionsFullyConsumed += HandleOnCampaignExhausted;
        }

        void Fallback()
        {
            viewableSet.ChangeToDefaultViewable();
            UpdateTextureFromCurrentViewership();

            if (visibleOnlyOnAdLoad)
            {
                Disable();
            } else
            {
                Enable();
            }
        }

        void UpdateTextureFromCurrentViewership()
        {
            _renderer.material.mainTexture = viewableSet.GetCurrentViewership().Texture;
        }

        void StartUpdater()
        {
            if (updaterTask != null && updaterTask.Running)
            {
                return;
            }

            updaterTask = new Task(Updater(10), false);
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

        IEnumerator Updater(float updaterFrequency)
        {
            // A frequency of 10 gives 0.1 seconds per pass, so a display visible for 3 seconds
            // adds about 3 to its viewable's duration.
            float updaterDuration = 1 / updaterFrequency;
            while (true)
            {
                if (_renderer != null && _renderer.isVisible)
                {
                    // Each visible pass adds one step; only ad viewables, not the default, consume
                    // campaign time.
                    viewableSet.GetCurrentViewership().IncrementDuration(updaterDuration);
                    if (!viewableSet.GetCurrentViewership().IsDefault)
                    {
                        SDK.ConsumeCampaign(updaterDuration);
                    }
                }

                yield return new WaitForSeconds(updaterDuration);
            }
        }

        void HandleOnCampaignExhausted()
        {
            Campaign.Events.OnImpressionsFullyConsumed -= HandleOnCampaignExhausted;
            // DeActivate then Activate reports the old ViewableSet and builds a new one.
            DeActivate();
            Activate();
        }

        void OnDisable()
        {
            UnsubscribeToLifecycleEvents();
            DeActivate();
            // The next OnEnable saves the default again, so the ad must not be left on the renderer.
            _renderer.material.mainTexture = _defaultTexture;
        }

        void HandleOnLifecycleLevelLoaded(int level)
        {
            // Rebuilt on each level load, so the viewing time before the load is reported as its
            // own set.
            DeActivate();
            Activate();
        }

        void HandleOnLifecyclePaused()
        {
            // Pausing only deactivates; the lifecycle subscriptions stay, so a resume can activate
            // again.
            DeActivate();
        }

        void HandleOnLifecycleResumed()
        {
            Activate();
        }

        void HandleOnLifecycleQuit()
        {
            UnsubscribeToLifecycleEvents();
            DeActivate();
        }

        void DeActivate()
        {
            if (isDeactivated)
            {
                return;
            }
            isDeactivated = true;
         
            // Both events are static, so the handlers must be removed here or a deactivated
            // display would still receive them.
            Campaign.Events.OnImpressionsFullyConsumed -= HandleOnCampaignExhausted;
            Cache.Events.OnAdCached -= HandleOnAdCached;
            // The set is reported before being cleared and carries the durations counted since
            // Activate.
            Events.AdDisplayDeactivated(id, viewableSet);
            viewableSet = null;
            StopUpdater();
        }
        
        public void Disable()
        {
            _renderer.enabled = false;
        }

        public void Enable()
        {
            _renderer.enabled = true;
        }

        public int ID { get { return id; } set { id = value; } }
		public bool VisibleOnlyOnAdLoad { get { return visibleOnlyOnAdLoad; } set { visibleOnlyOnAdLoad = value; } }
		/// <summary>
		/// Zero-based counterpart of the 1-based ID.
		/// </summary>
		internal int Index { get { return id - 1; } }
    }
}
