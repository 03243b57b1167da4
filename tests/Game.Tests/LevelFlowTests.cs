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

        [Fact]
        public void ReachingTheScoreWinsWithTheStarsOfTheLevelAndOpensTheNextOnTheMap()
        {
            Grid grid = BoardTests.StartLevel(1);
            BoardTests.PaintWithoutMatches(grid);
            BoardTests.Paint(grid.GetCell(2, 0), 3);
            GamePlay.Instance.MovesRemaining = 1;
            MissionManager.Instance.AddScore(2000, MissionType.Score);

            BoardTests.LineUp(grid, grid.GetCell(2, 0));
            LevelCompletePanel complete = MainSceneController.Instance.LevelCompletePanel;
            TestGame.RunUntil(() => CurrentPanel == complete, 1800);
            TestGame.Run(60);

            int score = MissionManager.GetPlayerMission(MissionType.Score).Amount;
            Assert.InRange(score, 2000, 2999);
            string[] twoStars = { "Star_drop", "Star_drop", "Star_Empty_drop" };
            Assert.Equal(twoStars, Field<Star[]>(complete, "stars").Select(s => Field<UISprite>(s, "sprite").spriteName));
            Assert.Equal(twoStars, GamePlay.Instance.StarBar.GetComponentsInChildren<Star>().Select(s => Field<UISprite>(s, "sprite").spriteName));
            Assert.Equal(1, GlobalController.Instance.UserManager.CurrentUser.CurrentLevel);

            complete.OnPressNext();
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");
            TestGame.Run(60);
            Assert.False(MapSceneController.Instance.Map.Buttons[1].LevelLocked);
            MapSceneController.Instance.Map.Buttons[0].OnClick();
            TestGame.Run(60);
            Assert.Equal(score.ToString(), Field<UILabel>(Object.FindObjectOfType<LevelIntroPanel>(), "targetScoreLabel").text);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void RunningOutOfMovesFailsAndRetryCostsALife()
        {
            Grid grid = BoardTests.StartLevel(1);
            int lives = Lives;
            BoardTests.PaintWithoutMatches(grid);
            BoardTests.Paint(grid.GetCell(2, 0), 3);
            GamePlay.Instance.MovesRemaining = 1;

            BoardTests.LineUp(grid, grid.GetCell(2, 0));
            NoMoreMovesPanel noMoreMoves = MainSceneController.Instance.NoMoreMovesPanel;
            TestGame.RunUntil(() => noMoreMoves.IsShowing);
            noMoreMoves.OnPressEndGame();
            LevelFailedPanel failed = MainSceneController.Instance.LevelFailedPanel;
            TestGame.RunUntil(() => CurrentPanel == failed);

            failed.OnPressRetry();
            TestGame.RunUntil(() => MainSceneController.Instance.LevelFailedPanel != failed && !InputFlags.BlockedInput && Grid.Instance.CellList.Count > 0, 1800);
            Assert.Equal(1, GlobalController.Instance.CurrentLevel);
            Assert.Equal(GamePlay.CurrentLevelData.StartingLimit, GamePlay.Instance.MovesRemaining);
            Assert.Equal(lives - 1, Lives);
            TestGame.AssertNoExceptions();
        }
    }
}
