/*
 * Base for an ad provider component. Callers start the CacheAd coroutine and call ShowAd. A
 * subclass does the provider work in OnCacheRequested and OnShowAd, then reports back through
 * CacheSuccess, CacheFail and FinishShowingAd, which set HasReadyAd and the cache status. A
 * failure restarts CacheAd for the remembered location until the retry count reaches
 * AdManager.MaxCacheRetries, and a success resets the count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AdNetwork<T> : MonoBehaviour where T : Game.AdRequest {
    private CacheStatus cacheStatus;

    private int currentCacheRetries;

    private AdLocation cacheLocation;

    private List<T> requests = new List<T>();

    public bool AdFinishedShowing { get; protected set; }

    public bool HasReadyAd { get; protected set; }

    public CacheStatus NetworkCacheStatus {
        get { return this.cacheStatus; }
    }

    /// <summary>
    /// Does nothing while an ad is already ready. Otherwise it waits AdManager.CacheRetryDelay
    /// before every attempt, the first included, and stores the location so retries reuse it.
    /// </summary>
    public IEnumerator CacheAd(AdLocation location) {
        if(this.HasReadyAd) {
            yield break;
        }

        yield return new WaitForSeconds(AdManager.CacheRetryDelay);
        this.cacheStatus = CacheStatus.NotStarted;
        this.cacheLocation = location;
        this.OnCacheRequested(location);
    }

    protected void CacheFail(string message = null) {
        Debug.Log("CacheFail: " + message);
        this.ShowMessage(message);
        this.HasReadyAd = false;
        this.cacheStatus = CacheStatus.Failure;
        this.OnCacheFail();
    }

    protected void CacheSuccess(string message = null) {
        Debug.Log("CacheSuccess: " + message);
        this.ShowMessage(message);
        this.HasReadyAd = true;
        this.cacheStatus = CacheStatus.Success;
        this.currentCacheRetries = 0;
    }

    protected void FinishShowingAd(string message = null) {
        this.ShowMessage(message);
        this.AdFinishedShowing = true;
        this.HasReadyAd = false;
    }

    public virtual void Initialize(AdManager adManager) {
    }

    public abstract bool IsReady(AdLocation location);

    protected virtual void OnCacheFail() {
        // With a limit of 3, the first failure and the next two retries each increment the counter
        // and schedule a retry. The failure at count 3 stops, so one attempt plus three retries is
        // the most, and the status stays Failure.
        if(this.currentCacheRetries >= AdManager.MaxCacheRetries) {
            Debug.Log(this.name + ": Cache Failed - Max Retries Reached");
            return;
        }
        this.currentCacheRetries++;
        this.StartCoroutine(this.CacheAd(this.cacheLocation));
    }

    protected abstract void OnCacheRequested(AdLocation location);

    protected abstract void OnShowAd(AdLocation location, Action<AdResult> callback = null);

    /// <summary>
    /// Drops every request already marked Processed. AddRequest returns its argument so the caller
    /// can keep using it.
    /// </summary>
    protected void PruneRequests() {
        this.requests.RemoveAll(request => request.Processed);
    }

    protected T AddRequest(T request) {
        this.requests.Add(request);
        return request;
    }

    public void ShowAd(AdLocation location, Action<AdResult> callback = null) {
        this.OnShowAd(location, callback);
    }

    private void ShowMessage(string message) {
        if(!string.IsNullOrEmpty(message)) {
            Debug.Log(message);
        }
    }

    public enum CacheStatus {
        NotStarted,
        Success,
        Failure
    }
}
