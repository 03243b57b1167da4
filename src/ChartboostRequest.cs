/*
 * Represents one Chartboost ad showing. Process shows either a rewarded video or an interstitial.
 * Rewarded-video completion or load failure, or an interstitial's close, is turned into an AdResult
 * for the ad manager's callback, and Processed becomes true once that result has been passed on.
 */
using System;
using ChartboostSDK;

public class ChartboostRequest : Game.AdRequest {
    
    public bool Processed { get; private set; }
    private Action<AdResult> adManagerCallback;
    
    private AdLocation location;
    private CBLocation networkLocation;
    
    #region Constructors & Event Crap
    
    public ChartboostRequest(AdLocation location, CBLocation networkLocation, Action<AdResult> adManagerCallback) {
        this.location = location;
        this.networkLocation = networkLocation;
        this.adManagerCallback = adManagerCallback;
        Processed = false;

        // Subscribing in the constructor means the request listens from creation; these static
        // events are not filtered by location, so any rewarded-video completion or failure, or
        // interstitial close, resolves it.
        Chartboost.didCompleteRewardedVideo += DidCompleteRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo += DidFailToLoadRewardedVideo;
        Chartboost.didCloseInterstitial += DidCloseInterstitial;
    }

    private void DidCloseInterstitial(CBLocation location) {
        PostProcess(AdResult.Finished);
    }

    private void DidCompleteRewardedVideo(CBLocation location, int reward) {
        PostProcess(AdResult.Finished);
    }

    private void DidFailToLoadRewardedVideo(CBLocation location, CBImpressionError error) {
        PostProcess(AdResult.Failed);
    }

    #endregion
    
    private void PostProcess(AdResult result) {
        // Unsubscribing first makes each request report at most once and drops the static events'
        // reference to it.
        Chartboost.didCompleteRewardedVideo -= DidCompleteRewardedVideo;
        Chartboost.didFailToLoadRewardedVideo -= DidFailToLoadRewardedVideo;
        Chartboost.didCloseInterstitial -= DidCloseInterstitial;

        if(adManagerCallback != null) 
            adManagerCallback(result);
        
        Processed = true;
    }
    
    public void Process() {
        if(location == AdLocation.RewardedVideo)
            Chartboost.showRewardedVideo(networkLocation);
        else
            Chartboost.showInterstitial(networkLocation);
    }
}
