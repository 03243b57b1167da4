/*
 * Drives the running game frame by frame through TestGame to check the ad flows: the reward pane
 * after a lost level, the map's interstitial after two games, and the out-of-hearts reward.
 * LoseLevel is used by the first two tests. It fails the level through GamePlay and waits for the
 * failed panel to become current, so callers can tap the panel's buttons straight away.
 */
using System;
using ChartboostSDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AdsTests
    {
        /// <summary>Quits the level being played, as the pause panel's Quit does, and waits for the failed panel.</summary>
        private static LevelFailedPanel LoseLevel()
        {
            // Waits up to 1800 frames for the board to take input and to have cells, so the level
            // is not failed while it is still loading.
            TestGame.RunUntil(() => !InputFlags.BlockedInput && Grid.Instance.CellList.Count > 0, 1800);
            GamePlay.Instance.FailLevel();
            LevelFailedPanel failed = MainSceneController.Instance.LevelFailedPanel;
            TestGame.RunUntil(() => GlobalController.Instance.PanelManager.CurrentPanel == failed, 600);
            // 30 more frames let the panel finish showing before callers tap its children.
            TestGame.Run(30);
            return failed;
        }

        [Fact]
        public void AfterALostLevelTheRewardedVideoGivesThePanesPrize()
        {
            BoardTests.StartLevel(1);
            TestGame.Run(90);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            RewardPane pane = LoseLevel().GetComponentInChildren<RewardPane>(true);
            Assert.True(pane.gameObject.activeInHierarchy);
            UserInventory inventory = user.Inventory;
            // Adds up everything the pane could award (gold, boosters, lives, score), so any
            // single prize raises the total and the check only needs after > before.
            int before = inventory.Gold + inventory.ExtraMoves + inventory.PaperKite + inventory.MultiColourBomb + user.LifeData.CurrentLives + MissionManager.GetPlayerMission(MissionType.Score).Amount;

            TestGame.Tap(pane, "earnButton");
            // The pane hides itself once its reward is given. The wait is bounded at 150 frames.
            TestGame.RunUntil(() => !pane.gameObject.activeSelf, 150);
            int after = inventory.Gold + inventory.ExtraMoves + inventory.PaperKite + inventory.MultiColourBomb + user.LifeData.CurrentLives + MissionManager.GetPlayerMission(MissionType.Score).Amount;
            Assert.True(after > before);
            Assert.Equal(MainSceneController.Instance.BonusPrizePanel, GlobalController.Instance.PanelManager.CurrentPanel);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AfterTwoGamesTheMapShowsAnInterstitialOnce()
        {
            // Counts interstitial displays through Chartboost's event. The finally block removes
            // the handler so later tests neither see this count nor run this handler.
            int shown = 0;
            Action<CBLocation> onShown = location => shown++;
            Chartboost.didDisplayInterstitial += onShown;
            try
            {
                MapSceneController map = StoreTests.StartAtMap();
                for (int game = 1; game <= 2; game++)
                {
                    // Checked at the start of each game, so no interstitial may appear after the
                    // first game. Only after the second game may one show.
                    Assert.Equal(0, shown);
                    UICamera.Click(map.Map.Buttons[0].gameObject);
                    TestGame.Run(60);
                    TestGame.Tap(map.LevelIntroPanel, "OnPressPlay");
                    TestGame.RunUntil(() => Application.loadedLevelName == "Main");
                    TestGame.Tap(LoseLevel(), "closeButton");
                    TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen", 1800);
                    TestGame.Run(150);
                    // The map scene is loaded again after each game, so the controller is fetched
                    // anew.
                    map = MapSceneController.Instance;
                }
                // Extra frames give the interstitial time to display before exactly one is
                // expected.
                TestGame.Run(150);
                Assert.Equal(1, shown);
            }
            finally
            {
                Chartboost.didDisplayInterstitial -= onShown;
            }
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void EarningTheOutOfHeartsRewardGivesAHeart()
        {
            MapSceneController map = StoreTests.StartAtMap();
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            // Empties the lives so the hearts button opens the out-of-hearts panel rather than
            // anything else.
            while (user.LifeData.CurrentLives > 0)
                user.LifeData.SubtractLife();

            TestGame.Tap(map.MapUIPanel, "OnPressHearts");
            TestGame.RunUntil(() => GlobalController.Instance.PanelManager.CurrentPanel == map.OutOfHeartsPanel);
            TestGame.Run(30);
            RewardPane pane = map.OutOfHeartsPanel.GetComponentInChildren<RewardPane>(true);
            Assert.True(pane.gameObject.activeSelf);
            TestGame.Tap(pane, "earnButton");
            // From zero lives, earning the reward must give exactly one heart.
            TestGame.RunUntil(() => user.LifeData.CurrentLives == 1, 150);
            TestGame.RunUntil(() => GlobalController.Instance.PanelManager.CurrentPanel == map.MapUIPanel);
            Assert.False(pane.gameObject.activeSelf);
            TestGame.AssertNoExceptions();
        }
    }
}
