/*
 * Adapts Unity Ads to the AdNetwork base: readiness is read directly from Advertisement.IsReady
 * for the mapped placement, and showing wraps that placement in a UnityAdsRequest that reports the
 * result. No caching step is done here, so OnCacheRequested is empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class UnityAdsNetwork : AdNetwork<UnityAdsRequest> {
    
    /// <summary>
    /// None maps to a null placement, which is passed as-is to Advertisement.IsReady and Show;
    /// RewardedVideo maps to the rewardedVideoZone placement.
    /// </summary>
    private static Dictionary<AdLocation, string> locationByType = new Dictionary<AdLocation, string>() {
        { AdLocation.None, null },
        { AdLocation.RewardedVideo, "rewardedVideoZone" }
    };
    
    public override bool IsReady(AdLocation location) {
        if(!locationByType.ContainsKey(location)) return false;
        
        var targetLocation = locationByType[location];
        return Advertisement.IsReady(targetLocation);
    }
    
    protected override void OnCacheRequested(AdLocation location) {
        
    }
    
    protected override void OnShowAd(AdLocation location, Action<AdResult> adManagerCallback = null) {
        var targetLocation = locationByType[location];
        Debug.Log("OnShowAd: " + location + " : " + Advertisement.IsReady(targetLocation));
        if(Advertisement.IsReady(targetLocation)) {
            // Readiness is rechecked just before showing; older requests are pruned, and the new
            // one is added and shown at once.
            PruneRequests();
            
            var request = AddRequest(new UnityAdsRequest(targetLocation, adManagerCallback));
            request.Process();
        }
        else {
            Debug.LogWarning("UnityAds is not ready to show an ad on location: " + location);
        }
    }
}
