/*
 * Checks the game's calls into the Android notification manager and the Play Games platform.
 * Pausing schedules reminders and resuming clears them, beating a level reports an achievement,
 * and the map's achievements button opens the platform view. Counts taken before each action let
 * the assertions look only at what that action added.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnionAssets.FLE;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NotificationTests
    {
        [Fact]
        public void PausingSchedulesTwoRemindersAndResumingClearsThem()
        {
            IntroTests.StartAtIntro();
            AndroidNotificationManager notifications = AndroidNotificationManager.instance;
            // Cancels leftover notifications so that Scheduled holds only what this pause adds.
            notifications.CancelAllLocalNotifications();

            Engine.Pause(true);
            Assert.Equal(new[] { TimeSpan.FromDays(2).TotalSeconds, TimeSpan.FromDays(7).TotalSeconds },
                notifications.Scheduled.Select(n => (double)n.Seconds), (expected, seconds) => expected - seconds is >= 0 and <= 1);
            Assert.Equal(new[] { "Notification.LetsPlay", "Notification.ForgotToPlay" }.Select(k => Localization.Get(k)),
                notifications.Scheduled.Select(n => n.Message));

            Engine.Pause(false);
            Assert.Empty(notifications.Scheduled);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void BeatingALevelReportsItsAchievementOnce()
        {
            IntroTests.StartAtIntro();
            AchievementManager achievements = GlobalController.Instance.AchievementManager;
            // Reports accumulates entries, so only the ones past this count belong to this test.
            int reports = PlayGamesPlatform.Instance.Reports.Count;

            achievements.OnBeatLevel(4);
            Assert.Equal(reports, PlayGamesPlatform.Instance.Reports.Count);
            achievements.OnBeatLevel(5);
            // Level 4 reports nothing, and level 5 beaten twice yields a single key, so the repeat
            // is dropped.
            achievements.OnBeatLevel(5);

            Assert.Equal(new[] { "achievement_well_travelled_1" },
                PlayGamesPlatform.Instance.Reports.Skip(reports).Select(r => r.Key));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void TheAchievementsButtonShowsThePlatformsView()
        {
            MapSceneController map = StoreTests.StartAtMap();
            int shown = PlayGamesPlatform.Instance.AchievementsUIShown;
            TestGame.Tap(map.MapUIPanel, "OnPressAchievements");
            Assert.Equal(shown + 1, PlayGamesPlatform.Instance.AchievementsUIShown);
            TestGame.AssertNoExceptions();
        }
    }
}
