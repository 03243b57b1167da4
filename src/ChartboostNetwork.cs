/*
 * Adapts the Chartboost SDK to the game's AdNetwork base. It maps game ad locations to Chartboost
 * locations and asks the SDK to cache interstitials or rewarded videos. On a show call it wraps
 * the ad in a ChartboostRequest, which plays the ad and reports the result. SDK events are hooked
 * only while the component is enabled. A successful interstitial cache is passed on through
 * CacheSuccess, and closing or clicking an interstitial calls FinishShowingAd.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ChartboostSDK;

public class ChartboostNetwork : AdNetwork<ChartboostRequest> {
    
    private ChartboostSDK.Chartboost chartboostBehaviour;
    
    /// <summary>
    /// Every supported game location maps to the Chartboost default location; a location missing
    /// from this table is reported as not ready by IsReady.
    /// </summary>
    private static Dictionary<AdLocation, CBLocation> locationByType = new Dictionary<AdLocation,CBLocation>() {
        { AdLocation.None, CBLocation.Default },
        { AdLocation.Banner, CBLocation.Default },
        { AdLocation.RewardedVideo, CBLocation.Default }
    };
    
    private void DidCacheInterstitial(CBLocation location) {
        CacheSuccess(string.Format("Chartboost: Cache succeeded at {0}", location));
    }
    
    private void DidCacheRewardedVideo(CBLocation location) {
        Debug.Log("Chartboost: DidCacheRewardedVideo");
    }
    
    private void DidClickInterstitial(CBLocation location) {
        FinishShowingAd();
    }
    
    /// <summary>
    /// Closing ends the current showing and then at once requests a new cache for the Banner
    /// location, so the next interstitial can be ready.
    /// </summary>
    private void DidCloseInterstitial(CBLocation location) {
        Debug.Log("Chartboost: Closed interstitial for location: " + location);
        FinishShowingAd();
        OnCacheRequested(AdLocation.Banner);
    }
    
    private void DidFailToLoadInterstitial(CBLocation location, CBImpressionError error) {
        Debug.Log("Chartboost: Cache failed at: " + location);
    }
    
    private void DidDisplayInterstitial(CBLocation location) {

    }
    
    public override void Initialize(AdManager adManager) {
        base.Initialize(adManager);
        
        // The guard keeps repeated Initialize calls from adding a second Chartboost component.
        if(chartboostBehaviour == null) {
            chartboostBehaviour = this.GetOrAddComponent<Chartboost>();
        }
    }
    
    public override bool IsReady(AdLocation location) {
        if(!locationByType.ContainsKey(location)) return false;
        
        var targetLocation = locationByType[location];
        
        // The SDK caches rewarded videos and interstitials separately, so readiness is checked
        // against the matching kind.
        if(location == AdLocation.RewardedVideo)
            return Chartboost.hasRewardedVideo(targetLocation);
        
        return Chartboost.hasInterstitial(targetLocation);
    }
    
    #region Unity Callbacks

    /// <summary>
    /// Handlers are attached here and removed in OnDisable, so a disabled network gets no SDK
    /// callbacks.
    /// </summary>
    private void OnEnable() {
        Chartboost.didCacheInterstitial += DidCacheInterstitial;
        Chartboost.didCacheRewardedVideo += DidCacheRewardedVideo;
        Chartboost.didClickInterstitial += DidClickInterstitial;
        Chartboost.didCloseInterstitial += DidCloseInterstitial;
        Chartboost.didDisplayInterstitial += DidDisplayInterstitial;
        Chartboost.didFailToLoadInterstitial += DidFailToLoadInterstitial;
    }
    
    private void OnDisable() {
        Chartboost.didCacheInterstitial -= DidCacheInterstitial;
        Chartboost.didCacheRewardedVideo -= DidCacheRewardedVideo;
        Chartboost.didClickInterstitial -= DidClickInterstitial;
        Chartboost.didCloseInterstitial -= DidCloseInterstitial;
        Chartboost.didDisplayInterstitial -= DidDisplayInterstitial;
        Chartboost.didFailToLoadInterstitial -= DidFailToLoadInterstitial;
    }
    
    #endregion
    
    /// <summary>
    /// If the ad is already cached, success is reported at once; otherwise the SDK cache call is
    /// made, and for interstitials success arrives later through DidCacheInterstitial.
    /// </summary>
    protected override void OnCacheRequested(AdLocation location) {
        Debug.Log("OnCacheRequested: " + location);
        
        var targetLocation = locationByType[location];
        
        if(location == AdLocation.RewardedVideo) {
            if(Chartboost.hasRewardedVideo(targetLocation)) {
                CacheSuccess();
                return;
            }
            
            Chartboost.cacheRewardedVideo(targetLocation);
            return;
        }
        
        if(Chartboost.hasInterstitial(targetLocation)) {
            CacheSuccess();
            return;
        }
        
        Chartboost.cacheInterstitial(targetLocation);
    }
    
    protected override void OnShowAd(AdLocation location, Action<AdResult> adManagerCallback = null) {
        Debug.Log("ChartboostNetwork.OnShowAd: " + location);
        if(IsReady(location)) {
            // Older requests are pruned before the new one is added; AddRequest returns the
            // request, which is then shown at once.
            PruneRequests();

            var targetLocation = locationByType[location];
            var request = AddRequest(new ChartboostRequest(location, targetLocation, adManagerCallback));
            request.Process();
        }
        else {
            Debug.LogWarning("Chartboost is not ready to show an ad on location: " + location);
        }
    }
}
