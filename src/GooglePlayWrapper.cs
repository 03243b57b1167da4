/*
 * Connects the achievement manager to Google Play Games through Unity's Social API. Initialize
 * activates Play Games, enables completion banners and signs in unless an earlier failure saved a
 * skip preference. A successful sign-in clears that preference, refreshes achievements and runs
 * the pending callback. A failed sign-in, or an achievements UI that reports NotAuthorized, sets
 * the preference.
 */
using System;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

public class GooglePlayWrapper : MonoBehaviour, IAchievementPlatform
{
    #region Private Members Variables

    private AchievementManager achievementManager;
    /// <summary>
    /// Only one pending callback is kept; each Authenticate call replaces it.
    /// </summary>
    private Action authenticationCallback;

    #endregion

    #region Public Methods

    public void Authenticate(Action callback = null)
    {
        authenticationCallback = callback;
        Social.localUser.Authenticate(OnAuthenticate);
    }

    public void Initialize()
    {
        GlobalController gController = Singleton<GlobalController>.Instance;

        achievementManager = gController.AchievementManager;
        
        // Activate makes Play Games the backend for the Social API, so the later Social calls go
        // to it.
        PlayGamesPlatform.Activate();
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);

        Debug.Log("PlayGamesPlatform: " + PlayGamesPlatform.Instance.localUser.authenticated);

        // Defaults to false, so the first launch tries to sign in automatically.
        if (!PlayerPreference.SkipGooglePlayLogin.GetBool(false))
            Authenticate();
    }

    public void OnAchieved(Game.Achievement achievement)
    {
        // Progress 100 reports the achievement as fully unlocked.
        Social.ReportProgress(achievement.ExternalId, 100, OnAchievedCallback);
    }

    public void ShowAchievementsUI()
    {
        PlayGamesPlatform.Instance.ShowAchievementsUI(OnShowAchievementsUI);
    }
    
    #endregion

    #region Private Methods

    private void OnAchievedCallback(bool achieved)
    {
    }

    private void OnAuthenticate(bool success)
    {
        if (success)
        {
            PlayerPreference.SkipGooglePlayLogin.SetBool(false);

            Debug.Log("GooglePlay: Authentication successful");

            string userInfo = string.Format("Username: {0}\nUser ID: {1}", Social.localUser.userName, Social.localUser.id);

            Debug.Log(userInfo);

            // Refreshing after sign-in sends achievements earned while signed out.
            achievementManager.RefreshAchievements();

            if (authenticationCallback != null)
            {
                authenticationCallback();
            }
        }
        else
        {
            PlayerPreference.SkipGooglePlayLogin.SetBool(true);

            Debug.Log("GooglePlay: Authentication failed: " + Social.localUser.authenticated);
        }
    }
    
    private void OnShowAchievementsUI(UIStatus status)
    {
        if (status == UIStatus.NotAuthorized)
        {
            PlayerPreference.SkipGooglePlayLogin.SetBool(true);
        }
    }

    #endregion
}
