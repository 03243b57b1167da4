using System.Collections;
using UnityEngine;

public abstract class AdNetwork : MonoBehaviour {
    private CacheStatus cacheStatus;

    private int currentCacheRetries;

    public bool AdFinishedShowing { get; protected set; }

    public bool HasReadyAd { get; protected set; }

    public CacheStatus NetworkCacheStatus {
        get { return this.cacheStatus; }
    }

    public IEnumerator CacheAd() {
        if(this.HasReadyAd) {
            yield break;
        }

        yield return new WaitForSeconds(AdManager.CacheRetryDelay);
        this.cacheStatus = CacheStatus.NotStarted;
        this.OnCacheRequested();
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

    public void Initialize() {
        this.OnInitialize();
    }

    protected virtual void OnCacheFail() {
        if(this.currentCacheRetries > AdManager.MaxCacheRetries) {
            Debug.Log(this.name + ": Cache Failed - Max Retries Reached");
            return;
        }
        this.currentCacheRetries++;
        this.StartCoroutine(this.CacheAd());
    }

    protected abstract void OnCacheRequested(string location = null);

    protected abstract void OnInitialize();

    protected abstract void OnShowAd(string location = null);

    public void ShowAd(string location = null) {
        this.OnShowAd(location);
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
