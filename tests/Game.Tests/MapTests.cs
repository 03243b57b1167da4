using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        public static ActualMap StartAtMap(int levelsBeaten = 0, int gold = 0)
        {
            Intro intro = IntroTests.StartAtIntro();
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            user.CurrentLevel = levelsBeaten;
            user.Inventory.Gold = gold;
            intro.OnPressPlay();
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");
            TestGame.Run(150);
            return MapSceneController.Instance.Map;
        }

        public static bool Showing(Panel panel)
        {
            return panel.Content.activeSelf;
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        [Fact]
        public void MapShowsOneButtonPerLevelUnlockedUpToTheCurrentLevel()
        {
            ActualMap map = StartAtMap();

            Assert.Equal(GlobalController.Instance.LevelManager.LevelCount, map.Buttons.Length);
            Assert.False(map.Buttons[0].LevelLocked);
            Assert.True(map.Buttons[0].CurrentLevelGlow.enabled);
            Assert.True(map.Buttons[1].LevelLocked);
            Assert.True(Showing(MapSceneController.Instance.MapUIPanel));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void SelectingALevelShowsItsIntroAndPlayStartsItWithOneLifeLess()
        {
            ActualMap map = StartAtMap();
            map.Buttons[0].OnClick();
            TestGame.Run(30);

            LevelIntroPanel intro = MapSceneController.Instance.LevelIntroPanel;
            Assert.True(Showing(intro));
            Assert.Equal(1, GlobalController.Instance.CurrentLevel);
            Assert.Equal("1000", Field<UILabel>(intro, "targetScoreLabel").text);

            intro.OnPressPlay();
            TestGame.RunUntil(() => Application.loadedLevelName == "Main");
            TestGame.Run(60);
            Assert.Equal(4, GlobalController.Instance.UserManager.CurrentUser.LifeData.CurrentLives);
        }

        [Fact]
        public void ABlockerUnlocksForEightGoldOrAsksForGold()
        {
            ActualMap map = StartAtMap(20, 10);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            LevelBlockedPanel panel = MapSceneController.Instance.LevelBlockedPanel;
            TestGame.RunUntil(() => Showing(panel), 300);

            panel.OnPressBuy();
            TestGame.Run(60);
            Assert.Equal(2, user.Inventory.Gold);
            Assert.True(user.UnlockedLevel(20));
            Assert.False(Showing(panel));

            user.SetUnlockedLevel(20, false);
            panel.Show(MapSceneController.Instance.MapUIPanel, 20);
            TestGame.Run(30);
            panel.OnPressBuy();
            TestGame.Run(30);
            Assert.Equal(2, user.Inventory.Gold);
            Assert.True(Showing(MapSceneController.Instance.GoldPanel));
        }
    
        [Fact]
        public void TheBackButtonClosesTheTopPanelThenLeavesTheMap()
        {
            StartAtMap();
            MapSceneController.Instance.MapUIPanel.OnPressGold();
            TestGame.Run(30);
            GoldPanel gold = MapSceneController.Instance.GoldPanel;
            Assert.True(Showing(gold));

            Input.PressKey(KeyCode.Escape);
            TestGame.Run(30);
            Assert.False(Showing(gold));
            Assert.Equal("Map Screen", Application.loadedLevelName);

            Input.PressKey(KeyCode.Escape);
            TestGame.RunUntil(() => Application.loadedLevelName == "Intro");
        }
    }
}
