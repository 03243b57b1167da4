using System;
using ChartboostSDK;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class AdsTests
    {
        [Fact(Skip = "The Main scene does not play yet: a level start never finishes its frame")]
        public void AfterTwoGamesTheMapShowsAnInterstitialOnce()
        {
            int shown = 0;
            Action<CBLocation> onShown = location => shown++;
            Chartboost.didDisplayInterstitial += onShown;
            try
            {
                MapSceneController map = StoreTests.StartAtMap();
                for (int game = 1; game <= 2; game++)
                {
                    Assert.Equal(0, shown);
                    map.Map.Buttons[0].OnClick();
                    TestGame.Run(60);
                    map.LevelIntroPanel.OnPressPlay();
                    TestGame.RunUntil(() => Application.loadedLevelName == "Main");
                    TestGame.RunUntil(() => !InputFlags.BlockedInput && Grid.Instance.CellList.Count > 0, 1800);
                    GamePlay.Instance.FailLevel();
                    TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen", 1800);
                    TestGame.Run(150);
                    map = MapSceneController.Instance;
                }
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
            while (user.LifeData.CurrentLives > 0)
                user.LifeData.SubtractLife();

            map.MapUIPanel.OnPressHearts();
            TestGame.RunUntil(() => GlobalController.Instance.PanelManager.CurrentPanel == map.OutOfHeartsPanel);
            TestGame.Run(30);
            RewardPane pane = map.OutOfHeartsPanel.GetComponentInChildren<RewardPane>(true);
            Assert.True(pane.gameObject.activeSelf);
            pane.OnPressEarn();
            TestGame.RunUntil(() => user.LifeData.CurrentLives == 1, 150);
            TestGame.RunUntil(() => GlobalController.Instance.PanelManager.CurrentPanel == map.MapUIPanel);
            Assert.False(pane.gameObject.activeSelf);
            TestGame.AssertNoExceptions();
        }
    }
}
