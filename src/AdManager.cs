/*
 * Owns the ad networks. On Awake it adds a ChartboostNetwork and a UnityAdsNetwork to its own
 * object and initializes them, and on Start it has each one cache an ad for the locations it
 * serves. An ad location is ready when any network has an ad ready for it, and ShowAd plays the
 * ad of the first ready network, in that order; with none ready the callback gets Failed.
 */
using System;
using UnityEngine;

public class AdManager : MonoBehaviour
{
    /// <summary>Seconds a network waits before it asks its SDK for an ad, and between retries.</summary>
    public static float CacheRetryDelay = 1f;

    /// <summary>Failed caches a network retries before it gives up.</summary>
    public static int MaxCacheRetries = 3;

    private ChartboostNetwork chartboostNetwork;
    private UnityAdsNetwork unityAdsNetwork;

    private void Awake()
    {
        chartboostNetwork = this.GetOrAddComponent<ChartboostNetwork>();
        unityAdsNetwork = this.GetOrAddComponent<UnityAdsNetwork>();
        chartboostNetwork.Initialize(this);
        unityAdsNetwork.Initialize(this);
    }

    private void Start()
    {
        chartboostNetwork.StartCoroutine(chartboostNetwork.CacheAd(AdLocation.Banner));
        chartboostNetwork.StartCoroutine(chartboostNetwork.CacheAd(AdLocation.RewardedVideo));
        unityAdsNetwork.StartCoroutine(unityAdsNetwork.CacheAd(AdLocation.RewardedVideo));
    }

    public bool IsReady(AdLocation location)
    {
        return chartboostNetwork.IsReady(location) || unityAdsNetwork.IsReady(location);
    }

    public void ShowAd(AdLocation location, Action<AdResult> callback = null)
    {
        if (chartboostNetwork.IsReady(location))
        {
            chartboostNetwork.ShowAd(location, callback);
        }
        else if (unityAdsNetwork.IsReady(location))
        {
            unityAdsNetwork.ShowAd(location, callback);
        }
        else if (callback != null)
        {
            callback(AdResult.Failed);
        }
    }
}
