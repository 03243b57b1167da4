/*
 * Wraps one Unity Ads showing. Process calls Advertisement.Show with a result callback. That
 * callback translates the ShowResult into the game's AdResult for the ad manager and then marks
 * the request processed.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;

public class UnityAdsRequest : Game.AdRequest {
    
    /// <summary>
    /// One-to-one table from the three ShowResult values to AdResult; for example, Skipped is
    /// reported as AdResult.Skipped.
    /// </summary>
    private static Dictionary<ShowResult, AdResult> adResultByShowResult = new Dictionary<ShowResult, AdResult>() {
        { ShowResult.Failed, AdResult.Failed },
        { ShowResult.Finished, AdResult.Finished },
        { ShowResult.Skipped, AdResult.Skipped }
    };
    
    public bool Processed { get; private set; }
    private Action<AdResult> adManagerCallback;
    
    private string location;
    
    public UnityAdsRequest(string location, Action<AdResult> adManagerCallback) {
        this.location = location;
        this.adManagerCallback = adManagerCallback;
        Processed = false;
    }
    
    private void OnAdFinished(ShowResult result) {
        // A null callback is allowed; the request is still marked processed.
        if(adManagerCallback != null) 
            adManagerCallback(adResultByShowResult[result]);
        
        Processed = true;
    }
    
    public void Process() {
        var options = new ShowOptions { resultCallback = OnAdFinished };
        Advertisement.Show(location, options);
    }
}
