// Stand-in for the Chartboost Unity SDK (ChartboostSDK.Chartboost, CBLocation, CBImpressionError): ads cache in 1 s and play for 2 s of engine time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    /// <summary>A named place in the game where an ad is shown.</summary>
    public sealed class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return this.name;
        }
    }

    /// <summary>Why an ad could not be loaded or shown.</summary>
    public enum CBImpressionError
    {
        NoAdFound
    }

    /// <summary>
    /// The SDK's component: the static calls work through the last one woken. cache... marks an ad
    /// of the location as cached CacheTime seconds later and raises did-cache; show... takes the
    /// cached ad, plays it for ShowTime seconds and raises the complete/close events, or raises
    /// did-fail-to-load when none is cached. Times are unscaled engine time.
    /// </summary>
    public class Chartboost : MonoBehaviour
    {
        private const float CacheTime = 1f;
        private const float ShowTime = 2f;

        private static Chartboost instance;

        private readonly HashSet<string> cachedInterstitials = new HashSet<string>();
        private readonly HashSet<string> cachedRewardedVideos = new HashSet<string>();
        private readonly HashSet<string> caching = new HashSet<string>();

        public static event Action<CBLocation> didCacheInterstitial;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;

        private void Awake()
        {
            instance = this;
        }

        public static bool hasInterstitial(CBLocation location)
        {
            return instance != null && instance.cachedInterstitials.Contains(location.ToString());
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return instance != null && instance.cachedRewardedVideos.Contains(location.ToString());
        }

        public static void cacheInterstitial(CBLocation location)
        {
            instance.Cache(instance.cachedInterstitials, location, false);
        }

        public static void cacheRewardedVideo(CBLocation location)
        {
            instance.Cache(instance.cachedRewardedVideos, location, true);
        }

        public static void showInterstitial(CBLocation location)
        {
            if (!instance.cachedInterstitials.Remove(location.ToString()))
            {
                if (didFailToLoadInterstitial != null)
                    didFailToLoadInterstitial(location, CBImpressionError.NoAdFound);
                return;
            }
            if (didDisplayInterstitial != null)
                didDisplayInterstitial(location);
            instance.StartCoroutine(instance.Play(location, false));
        }

        public static void showRewardedVideo(CBLocation location)
        {
            if (!instance.cachedRewardedVideos.Remove(location.ToString()))
            {
                if (didFailToLoadRewardedVideo != null)
                    didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
                return;
            }
            instance.StartCoroutine(instance.Play(location, true));
        }

        private void Cache(HashSet<string> cached, CBLocation location, bool rewarded)
        {
            string key = (rewarded ? "rewarded:" : "interstitial:") + location;
            if (cached.Contains(location.ToString()) || !this.caching.Add(key))
                return;
            this.StartCoroutine(this.Load(cached, location, key, rewarded));
        }

        private IEnumerator Load(HashSet<string> cached, CBLocation location, string key, bool rewarded)
        {
            yield return new WaitForSecondsRealtime(CacheTime);
            this.caching.Remove(key);
            cached.Add(location.ToString());
            Action<CBLocation> handler = rewarded ? didCacheRewardedVideo : didCacheInterstitial;
            if (handler != null)
                handler(location);
        }

        private IEnumerator Play(CBLocation location, bool rewarded)
        {
            yield return new WaitForSecondsRealtime(ShowTime);
            if (rewarded)
            {
                // No reward amount is set up for the location here.
                if (didCompleteRewardedVideo != null)
                    didCompleteRewardedVideo(location, 0);
            }
            else if (didCloseInterstitial != null)
            {
                didCloseInterstitial(location);
            }
        }
    }
}
