/*
 * Achievement backend contract: authenticate with a completion callback, initialize, report an
 * achievement and show the achievements UI.
 */
using System;

public interface IAchievementPlatform
{
    void Authenticate(Action callback);

    void Initialize();

    void OnAchieved(Game.Achievement achievement);

    void ShowAchievementsUI();
}
