/*
 * Drives whole levels through the running game. BoardTests.StartLevel loads a level.
 * PlayTheLastMove, or direct calls, then set the board, the moves and the mission scores to just
 * before the end. A final match, a drag or FailLevel lets the game's own end checks run, while
 * RunUntil waits within a frame limit for the expected panel to become PanelManager's current
 * panel. Field reads private fields of panels and stars to check sprites, labels and panes. The
 * time-level test that speeds up frames restores 1/30 in a finally block.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>A level from its start to its end: won, lost, retried, and what the map shows after.</summary>
    public class LevelFlowTests
    {
        private static T Field<T>(object target, string name)
        {
            // Reads a non-public instance field found on the object's runtime type. A misspelt
            // name, or a private field declared in a base class, makes GetField return null and
            // this throw. A wrong T fails the cast.
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static int Lives
        {
            get { return GlobalController.Instance.UserManager.CurrentUser.LifeData.CurrentLives; }
        }

        private static Panel CurrentPanel
        {
            get { return GlobalController.Instance.PanelManager.CurrentPanel; }
        }

        /// <summary>With the score already made, the level's last move lines up three at the foot of column 2.</summary>
        private static void PlayTheLastMove(Grid grid, int score)
        {
            BoardTests.PaintWithoutMatches(grid);
            BoardTests.Paint(grid.GetCell(2, 0), 3);
            // The single move and the score are set before the match, so the end check triggered
            // by that match sees both. A score of 0 lets the same move end the level without
            // winning.
            GamePlay.Instance.MovesRemaining = 1;
            MissionManager.Instance.AddScore(score, MissionType.Score);
            BoardTests.LineUp(grid, grid.GetCell(2, 0));
        }

        [Fact]
        public void ReachingTheScoreWinsWithTheStarsOfTheLevelAndOpensTheNextOnTheMap()
        {
            Grid grid = BoardTests.StartLevel(1);
            PlayTheLastMove(grid, 2000);
            LevelCompletePanel complete = MainSceneController.Instance.LevelCompletePanel;
            TestGame.RunUntil(() => CurrentPanel == complete, 1800);
            TestGame.Run(60);

            int score = MissionManager.GetPlayerMission(MissionType.Score).Amount;
            // The 2000 added plus the last match's points must stay under 3000. The test expects
            // that range to give two filled stars and one empty.
            Assert.InRange(score, 2000, 2999);
            string[] twoStars = { "Star_drop", "Star_drop", "Star_Empty_drop" };
            Assert.Equal(twoStars, Field<Star[]>(complete, "stars").Select(s => Field<UISprite>(s, "sprite").spriteName));
            Assert.Equal(twoStars, GamePlay.Instance.StarBar.GetComponentsInChildren<Star>().Select(s => Field<UISprite>(s, "sprite").spriteName));
            // CurrentLevel is still 1 on the complete panel. The next button is checked as
            // unlocked only after returning to the map.
            Assert.Equal(1, GlobalController.Instance.UserManager.CurrentUser.CurrentLevel);

            TestGame.Tap(complete, "OnPressNext");
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");
            TestGame.Run(60);
            Assert.False(MapSceneController.Instance.Map.Buttons[1].LevelLocked);
            UICamera.Click(MapSceneController.Instance.Map.Buttons[0].gameObject);
            TestGame.Run(60);
            // Level 1's intro must show the score just made.
            Assert.Equal(score.ToString(), Field<UILabel>(Object.FindObjectOfType<LevelIntroPanel>(), "targetScoreLabel").text);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void OnAWinTheMovesLeftBecomeBombsAndPoints()
        {
            Grid grid = BoardTests.StartLevel(2);
            // Takes the collectable with the lowest y.
            Cell collectable = grid.GetCellList(ItemType.Collectable).OrderBy(c => c.GridPosition.y).First();
            BoardTests.PaintWithoutMatches(grid);
            // All but the last red collectable of level 2's missions are met; three moves are left.
            MissionManager.Instance.AddScore(4, MissionType.Mud);
            MissionManager.Instance.AddScore(2, MissionType.ExpelLotus);
            MissionManager.Instance.AddScore(1, MissionType.CollectRed);
            GamePlay.Instance.MovesRemaining = 3;
            int score = MissionManager.GetPlayerMission(MissionType.Score).Amount;

            BoardTests.LineUp(grid, collectable);
            // Their points pass the bonus target: the windmill turns before the level ends.
            BoosterTests.StopTheWindmill(1800).Hide();
            TestGame.RunUntil(() => CurrentPanel == MainSceneController.Instance.LevelCompletePanel, 1800);

            // The two moves left: a bomb made and set off, and 3000 points each.
            Assert.Equal(0, GamePlay.Instance.MovesRemaining);
            Assert.Empty(grid.GetCellList(ItemType.StraightBomb));
            // Three moves, one used, leave two. The gain must be at least the collectable plus 2 ×
            // 3000 plus five times the match score. For example, it must exceed 6000 even if both
            // score values were 0.
            Assert.True(MissionManager.GetPlayerMission(MissionType.Score).Amount - score >= ScoreValues.Collectable + 2 * 3000 + 5 * ScoreValues.Match);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ADragRightAfterTheWindmillsPrizeOnAWonLevelStillEndsOnTheCompletePanel()
        {
            Grid grid = BoardTests.StartLevel(5);
            foreach (Mission mission in GamePlay.CurrentLevelData.MainMissions)
                MissionManager.Instance.AddScore(mission.Amount, mission.Type);
            MissionManager.Instance.AddScore(9000, MissionType.Score);
            // CheckObjectives is started directly, with every main mission and 9000 points already
            // in place, instead of being reached through a move.
            GamePlay.Instance.StartCoroutine(GamePlay.Instance.CheckObjectives());
            BonusPrizePanel prize = BoosterTests.StopTheWindmill();
            TestGame.Run(30);
            TestGame.Tap(prize, "closeButton");
            TestGame.Run(30);

            Item item = grid.GetCellList(ItemType.ColorItem).First(c => c.Item.Draggable).Item;
            // A drag one cell to the right, released at once after the prize panel closed. The
            // level must still reach the complete panel.
            BoardTests.Hold(item, Vector2.right, 1);
            UICamera.Release(item.MainSprite.gameObject);
            TestGame.RunUntil(() => CurrentPanel == MainSceneController.Instance.LevelCompletePanel, 1800);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void RunningOutOfMovesFailsAndRetryCostsALife()
        {
            Grid grid = BoardTests.StartLevel(1);
            int lives = Lives;
            PlayTheLastMove(grid, 0);
            NoMoreMovesPanel noMoreMoves = MainSceneController.Instance.NoMoreMovesPanel;
            TestGame.RunUntil(() => noMoreMoves.IsShowing);
            TestGame.Run(30);
            // Level 1's score and bonus objectives.
            Assert.Equal(new[] { "2000", "4000" }, noMoreMoves.GetComponentsInChildren<NoMoreMovesObjective>().Select(o => o.GetComponentInChildren<UILabel>().text.Split(" / ")[1]));
            TestGame.Tap(noMoreMoves, "OnPressEndGame");
            LevelFailedPanel failed = MainSceneController.Instance.LevelFailedPanel;
            TestGame.RunUntil(() => CurrentPanel == failed && failed.Content.activeSelf);
            TestGame.Run(30);

            TestGame.Tap(failed, "withHearts");
            // Waits until the held failed panel has been replaced, input is unblocked and the grid
            // has cells, for up to 1800 frames.
            TestGame.RunUntil(() => MainSceneController.Instance.LevelFailedPanel != failed && !InputFlags.BlockedInput && Grid.Instance.CellList.Count > 0, 1800);
            Assert.Equal(1, GlobalController.Instance.CurrentLevel);
            // Retrying restores the level's starting move limit and costs one life.
            Assert.Equal(GamePlay.CurrentLevelData.StartingLimit, GamePlay.Instance.MovesRemaining);
            Assert.Equal(lives - 1, Lives);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void OnATimeLevelTheBarCountsSecondsDownAndRunningOutFailsWithoutNoMoreMoves()
        {
            BoardTests.StartLevel(6);
            MovesBar bar = GamePlay.Instance.MovesBar;
            int seconds = GamePlay.Instance.MovesRemaining;
            Assert.InRange(seconds, 100, 120);
            // 300 frames at 1/30 s are 10 s of game time, so on this time level the seconds left
            // must fall by 9 to 11.
            TestGame.Run(300);
            Assert.InRange(GamePlay.Instance.MovesRemaining, seconds - 11, seconds - 9);
            int left = GamePlay.Instance.MovesRemaining;
            // Minutes and zero-padded seconds: 105 seconds left shows as "1:45".
            Assert.Equal(string.Format("{0}:{1:00}", left / 60, left % 60), Field<UILabel>(bar, "movesLabel").text);

            NoMoreMovesPanel noMoreMoves = MainSceneController.Instance.NoMoreMovesPanel;
            bool noMoreMovesShown = false;
            // At 0.25 s a frame, the 900-frame limit covers 225 s, more than the at most 120 s the
            // level starts with.
            Engine.FrameStep = 0.25f;
            try
            {
                TestGame.RunUntil(() =>
                {
                    // The |= keeps a record of any frame on which the no-more-moves panel showed,
                    // even if it is hidden again by the end.
                    noMoreMovesShown |= noMoreMoves.IsShowing;
                    return CurrentPanel == MainSceneController.Instance.LevelFailedPanel && CurrentPanel.Content.activeSelf;
                }, 900);
            }
            finally
            {
                Engine.FrameStep = 1f / 30f;
            }
            Assert.False(noMoreMovesShown);
            Assert.Equal(0, GamePlay.Instance.MovesRemaining);
            Assert.False(GamePlay.Instance.BoardRoot.activeSelf);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void OnATimeLevelTheNoMoreMovesPanelHidesTheKeepPlayingAndBankPages()
        {
            BoardTests.StartLevel(6);
            NoMoreMovesPanel noMoreMoves = MainSceneController.Instance.NoMoreMovesPanel;
            noMoreMoves.Show();
            TestGame.RunUntil(() => noMoreMoves.IsShowing);
            // On a time level, neither the keep-playing pane nor offStock is active.
            Assert.False(Field<GameObject>(noMoreMoves, "keepPlayingPane").activeSelf);
            Assert.False(Field<GameObject>(noMoreMoves, "offStock").activeSelf);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void WinningTheLevelThatUnlocksABoosterShowsTheBoosterBeforeTheLevelComplete()
        {
            ActualMap map = MapTests.StartAtMap(9);
            UICamera.Click(map.Buttons[9].gameObject);
            TestGame.Run(60);
            TestGame.Tap(MapSceneController.Instance.LevelIntroPanel, "OnPressPlay");
            TestGame.RunUntil(() => Application.loadedLevelName == "Main");
            TestGame.RunUntil(() => !InputFlags.BlockedInput && Grid.Instance.CellList.Count > 0, 1800);
            // Seeds Unity's random generator so the board after the last move is the same on every
            // run.
            Random.InitState(10);
            Grid grid = Grid.Instance;
            PlayTheLastMove(grid, 3500);
            BoosterUnlockedPanel unlocked = MainSceneController.Instance.BoosterUnlockedPanel;
            TestGame.RunUntil(() => CurrentPanel == unlocked, 1800);
            TestGame.Run(30);
            // The unlocked panel must show the MultiColorBomb item's sprite, as read from its
            // resource.
            Assert.Equal(Resources.Load<ParsePurchasableItem>("Items/MultiColorBomb").SpriteName, Field<UISprite>(unlocked, "sprite").spriteName);
            Assert.Equal(10, GlobalController.Instance.UserManager.CurrentUser.CurrentLevel);

            TestGame.Tap(unlocked, "modalCollider");
            // Tapping the modal collider dismisses the booster panel. The level complete panel
            // must follow within 300 frames.
            TestGame.RunUntil(() => CurrentPanel == MainSceneController.Instance.LevelCompletePanel && CurrentPanel.Content.activeSelf, 300);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void FailingWithNoLifeLeftOffersAHeartAndReturnsToTheMapsOutOfHearts()
        {
            BoardTests.StartLevel(1);
            GlobalController.Instance.UserManager.CurrentUser.LifeData.CurrentLives = 0;
            // With no lives left, FailLevel must show the withoutHearts choice instead of
            // withHearts.
            GamePlay.Instance.FailLevel();
            LevelFailedPanel failed = MainSceneController.Instance.LevelFailedPanel;
            TestGame.RunUntil(() => CurrentPanel == failed && failed.Content.activeSelf, 600);
            Assert.True(Field<GameObject>(failed, "withoutHearts").activeSelf);
            Assert.False(Field<GameObject>(failed, "withHearts").activeSelf);

            TestGame.Run(30);
            TestGame.Tap(failed, "withoutHearts");
            // Tapping withoutHearts returns to the map, where the out-of-hearts panel must become
            // the current panel.
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen", 1800);
            TestGame.RunUntil(() => CurrentPanel == MapSceneController.Instance.OutOfHeartsPanel && CurrentPanel.Content.activeSelf, 600);
            TestGame.AssertNoExceptions();
        }
    }
}
