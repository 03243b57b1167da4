/*
 * Exercises the map screen by driving the game from the intro. StartAtMap writes the current
 * user's level and gold on the shared GlobalController before tapping Play, so the map is built
 * from those values, and then waits for the map scene to load. Tests click level buttons or tap
 * panel handlers by name, advance the game with Run or RunUntil, and assert on the buttons, the
 * panels shown, lives, gold and stars. Private fields of panels are read through the Field
 * reflection helper. One test wraps a link action on Host.Game.Spec and restores it in finally,
 * because that table outlives the test.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Writes levelsBeaten and gold into the current user while still on the intro, so the map
        /// built after Play reads them. The extra Run after the scene name changes gives the map
        /// time to set up before its buttons are read.
        /// </summary>
        public static ActualMap StartAtMap(int levelsBeaten = 0, int gold = 0)
        {
            Intro intro = IntroTests.StartAtIntro();
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            user.CurrentLevel = levelsBeaten;
            user.Inventory.Gold = gold;
            TestGame.Tap(intro, "Play");
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");
            TestGame.Run(150);
            return MapSceneController.Instance.Map;
        }

        /// <summary>
        /// activeSelf ignores parent objects, so this reports only the Content object's own flag.
        /// </summary>
        public static bool Showing(Panel panel)
        {
            return panel.Content.activeSelf;
        }

        /// <summary>
        /// Reads a private instance field by name through reflection. If the field is misspelt or
        /// renamed, GetField returns null and the GetValue call then throws, so the test fails with
        /// an exception rather than an assertion.
        /// </summary>
        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        [Fact]
        public void MapShowsOneButtonPerLevelUnlockedUpToTheCurrentLevel()
        {
            // With no level beaten, every level gets a button, but only the first is open and
            // glows as the current one.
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
            // Buttons are zero-based while levels are one-based, so clicking Buttons[0] makes
            // level 1 current.
            UICamera.Click(map.Buttons[0].gameObject);
            TestGame.Run(30);

            LevelIntroPanel intro = MapSceneController.Instance.LevelIntroPanel;
            Assert.True(Showing(intro));
            Assert.Equal(1, GlobalController.Instance.CurrentLevel);
            Assert.Equal("1000", Field<UILabel>(intro, "targetScoreLabel").text);
            // Its mission's info opens over it and closes by its button.
            Tutorial info = MapSceneController.Instance.TutorialPanel;
            TestGame.Tap(intro, "missionIcon");
            TestGame.RunUntil(() => info.IsShowing);
            TestGame.Run(15);
            TestGame.Tap(info, "inGameTutorialButton");
            // Waiting for the tutorial to close and the intro to show again confirms that the info
            // returns to the level intro, not to the map.
            TestGame.RunUntil(() => !info.IsShowing && Showing(intro));

            TestGame.Tap(intro, "OnPressPlay");
            TestGame.RunUntil(() => Application.loadedLevelName == "Main");
            TestGame.Run(60);
            // Four lives remaining after the level starts is the one life spent on entering it.
            Assert.Equal(4, GlobalController.Instance.UserManager.CurrentUser.LifeData.CurrentLives);
        }

        [Fact]
        public void ABlockerUnlocksForEightGoldOrAsksForGold()
        {
            // With level 20 beaten and 10 gold, the blocker panel appears by itself. Buying drops
            // gold from 10 to 2, which is an eight-gold price.
            ActualMap map = StartAtMap(20, 10);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            LevelBlockedPanel panel = MapSceneController.Instance.LevelBlockedPanel;
            TestGame.RunUntil(() => Showing(panel), 300);

            TestGame.Tap(panel, "OnPressBuy");
            TestGame.Run(60);
            Assert.Equal(2, user.Inventory.Gold);
            Assert.True(user.UnlockedLevel(20));
            Assert.False(Showing(panel));

            // Relocking level 20 and reopening the panel with only 2 gold checks the other branch:
            // no gold is taken and the gold panel opens instead.
            user.SetUnlockedLevel(20, false);
            panel.Show(MapSceneController.Instance.MapUIPanel, 20);
            TestGame.Run(30);
            TestGame.Tap(panel, "OnPressBuy");
            TestGame.Run(30);
            Assert.Equal(2, user.Inventory.Gold);
            Assert.True(Showing(MapSceneController.Instance.GoldPanel));
        }
    
        [Fact]
        public void AnUnreleasedChapterLeavesItsLevelsAndBlockerOffTheMap()
        {
            // Keeps the original link action so the wrapper can call it first and the finally
            // block can put it back for other tests.
            System.Action link = Host.Game.Spec.Linked[Host.Game.Map];
            // The last chapter (level 21 and the blocker before it) is not out yet.
            Host.Game.Spec.Linked[Host.Game.Map] = () =>
            {
                link();
                // Because link runs first, this assignment comes last, and the final chapter stays
                // unreleased.
                Host.MapScene.Set(Host.Game.All<MapChapter>().Last(), "released", false);
            };
            try
            {
                // Only 20 buttons remain once the last chapter is held back.
                Assert.Equal(20, StartAtMap().Buttons.Length);
                TestGame.AssertNoExceptions();
            }
            finally
            {
                Host.Game.Spec.Linked[Host.Game.Map] = link;
            }
        }

        [Fact]
        public void TheBackButtonClosesTheTopPanelThenLeavesTheMap()
        {
            StartAtMap();
            TestGame.Tap(MapSceneController.Instance.MapUIPanel, "OnPressGold");
            TestGame.Run(30);
            GoldPanel gold = MapSceneController.Instance.GoldPanel;
            Assert.True(Showing(gold));

            // The first Escape closes only the gold panel and keeps the map scene loaded.
            Input.PressKey(KeyCode.Escape);
            TestGame.Run(30);
            Assert.False(Showing(gold));
            Assert.Equal("Map Screen", Application.loadedLevelName);

            Input.PressKey(KeyCode.Escape);
            TestGame.RunUntil(() => Application.loadedLevelName == "Intro");
            // The map music faded out: back on the map, one plays.
            TestGame.Run(60);
            HeartsTests.GoToMap(Object.FindObjectOfType<Intro>());
            // Assert.Single fails on zero tracks or on two, so it catches both a missing map music
            // and a doubled one.
            Assert.Single(SoundManager.Instance.FindPlaying(AudioType.MapMusic));
        }

        [Fact]
        public void ABeatenLevelsIntroShowsTheStarsOfItsScore()
        {
            ActualMap map = StartAtMap(1);
            // Setting the score to StarTargets[1], the second target, earns two stars, so the
            // expected sprites are Star, Star and Star_Carved.
            GlobalController.Instance.UserManager.CurrentUser.GetLevelData(1).Score = GlobalController.Instance.LevelManager.GetLevel(1).StarTargets[1];
            UICamera.Click(map.Buttons[0].gameObject);
            TestGame.Run(60);

            UISprite[] stars = Field<UISprite[]>(MapSceneController.Instance.LevelIntroPanel, "stars");
            Assert.Equal(new[] { "Star", "Star", "Star_Carved" }, stars.Select(s => s.spriteName));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ANewPlayerTappingTheLockedFiveMovesInTheLevelIntroSeesItLocked()
        {
            // No level played yet, as on a fresh start.
            typeof(GamePlay).GetProperty("CurrentLevelData").SetValue(null, null);
            // The static CurrentLevelData was cleared just before this, and the map and the level
            // intro must still open without it.
            ActualMap map = StartAtMap();
            UICamera.Click(map.Buttons[0].gameObject);
            LevelIntroPanel intro = MapSceneController.Instance.LevelIntroPanel;
            TestGame.RunUntil(() => Showing(intro));
            TestGame.Run(15);

            // The ExtraMoves item is found by object name. Single fails if none or more than one
            // item matches.
            TestGame.Tap(intro.GetComponentsInChildren<StoreItem>().Single(i => i.name == "ExtraMoves"), "buyButton");
            TestGame.RunUntil(() => GlobalController.Instance.LockedBoosterPanel.IsShowing);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ABoosterBoughtInTheLevelIntroGoesIntoTheLevel()
        {
            // Level 1 is beaten and the player has 100 gold, so Buttons[1] opens level 2's intro.
            ActualMap map = StartAtMap(1, 100);
            UICamera.Click(map.Buttons[1].gameObject);
            LevelIntroPanel intro = MapSceneController.Instance.LevelIntroPanel;
            TestGame.RunUntil(() => Showing(intro));
            TestGame.Run(15);
            // The booster is picked by its Booster_ExtraMoves sprite rather than by name, and the
            // intro must hold exactly three store items.
            StoreItem booster = intro.GetComponentsInChildren<StoreItem>().Single(i => i.GetComponentsInChildren<UISprite>().Any(s => s.spriteName == "Booster_ExtraMoves"));
            Assert.Equal(3, intro.GetComponentsInChildren<StoreItem>().Length);

            TestGame.Tap(booster, "buyButton");
            ItemInfoPanel info = MapSceneController.Instance.ItemInfoPanel;
            TestGame.RunUntil(() => info.IsShowing);
            TestGame.Run(15);
            TestGame.Tap(info, "offStock");
            // offStock buys from the item info panel, then BoosterTests.Confirm runs before the
            // wait for the intro to return.
            BoosterTests.Confirm();
            TestGame.RunUntil(() => Showing(intro));
            TestGame.Run(15);
            TestGame.Tap(intro, "OnPressPlay");
            TestGame.RunUntil(() => Application.loadedLevelName == "Main");
            // Waits until input is unblocked and the grid has cells, so that the moves bar can be
            // tapped.
            TestGame.RunUntil(() => !InputFlags.BlockedInput && Grid.Instance.CellList.Count > 0, 1800);

            // In the level, the moves bought are there to use.
            int moves = GamePlay.Instance.MovesRemaining;
            TestGame.Tap(GamePlay.Instance.MovesBar, "addMovesButton");
            info = MainSceneController.Instance.ItemInfoPanel;
            TestGame.RunUntil(() => info.IsShowing);
            TestGame.Run(15);
            // onStock here spends the bought booster, so moves rise by 5. Gold reflects a single
            // payment of the ExtraMoves price; for example, a price of 20 would leave 80.
            TestGame.Tap(info, "onStock");
            TestGame.Run(60);
            Assert.Equal(moves + 5, GamePlay.Instance.MovesRemaining);
            Assert.Equal(100 - Resources.Load<ParsePurchasableItem>("Items/ExtraMoves").Price, GlobalController.Instance.UserManager.CurrentUser.Inventory.Gold);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AfterAWinTheAvatarWalksToTheNextLevelWithinSeconds()
        {
            Intro intro = IntroTests.StartAtIntro();
            GlobalController.Instance.UserManager.CurrentUser.CurrentLevel = 1;
            // As a won level leaves it.
            GlobalController.Instance.UnlockedLevel = true;
            TestGame.Tap(intro, "Play");
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");

            ActualMap map = MapSceneController.Instance.Map;
            Avatar avatar = Field<Avatar>(map, "userAvatar");
            TestGame.RunUntil(() => avatar.transform.parent == map.Buttons[1].transform, 300);
            Assert.False(map.Buttons[1].LevelLocked);
            TestGame.AssertNoExceptions();
        }
    }
}
