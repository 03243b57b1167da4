/*
 * An achievement platform in which every call does nothing; Authenticate never invokes its
 * callback.
 */
using System;

public class EmptyAchievementPlatform : IAchievementPlatform
{
    #region Public Methods

    public void Authenticate(Action callback)
    {
    }

    public void Initialize()
    {
    }

    public void OnAchieved(Game.Achievement achievement)
    {
    }

    public void ShowAchievementsUI()
    {
    }

    #endregion
}
