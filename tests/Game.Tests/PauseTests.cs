/*
 * Drives a running level through its pause and info panels, checking after each tap or key press
 * which panel the shared PanelManager holds as current. Pause starts level 1, taps the objective
 * panel's pause handler and returns the pause panel, so tests that need the menu begin from it.
 * Private labels, sprites and buttons of the tutorial panel are read by reflection. The board
 * tests' painting helpers set up a known cascade for the combo word.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>In a level: the pause menu (resume, quit, the tutorials menu), the mechanic info and the combo words.</summary>
    public class PauseTests
    {
        /// <summary>
        /// The panel the PanelManager treats as current, used to check where each tap or key leads.
        /// </summary>
        private static Panel CurrentPanel
        {
            get { return GlobalController.Instance.PanelManager.CurrentPanel; }
        }

        private static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        /// <summary>
        /// Starts level 1 and waits both before and after the pause tap, so the pause panel has
        /// opened by the time it is returned.
        /// </summary>
        private static SettingsPanel Pause()
        {
            BoardTests.StartLevel(1);
            TestGame.Run(30);
            TestGame.Tap(MainSceneController.Instance.IngameObjectivePanel, "OnPressPause");
            TestGame.Run(30);
            return MainSceneController.Instance.PausePanel;
        }

        [Fact]
        public void PauseShowsTheMenuAndResumingReturnsToTheBoard()
        {
            SettingsPanel pause = Pause();
            IngameObjectivePanel objectives = MainSceneController.Instance.IngameObjectivePanel;
            // Pausing makes the pause panel current and hides the objective panel. Closing
            // reverses both and unblocks input.
            Assert.Same(pause, CurrentPanel);
            Assert.False(objectives.IsShowing);

            TestGame.Tap(pause, "closeButton");
            TestGame.Run(30);
            Assert.Same(objectives, CurrentPanel);
            Assert.True(objectives.IsShowing && MainSceneController.Instance.BottomPanel.IsShowing);
            Assert.False(InputFlags.BlockedInput);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void TheBackKeyPausesATimedLevelWithItsClockAndResumesIt()
        {
            BoardTests.StartLevel(6);
            TestGame.Run(30);
            Input.PressKey(KeyCode.Escape);
            TestGame.Run(30);
            Assert.Same(MainSceneController.Instance.PausePanel, CurrentPanel);
            // Level 6 counts time in MovesRemaining, and the value must not change while the game
            // is paused for 300 steps.
            int seconds = GamePlay.Instance.MovesRemaining;
            TestGame.Run(300);
            Assert.Equal(seconds, GamePlay.Instance.MovesRemaining);

            Input.PressKey(KeyCode.Escape);
            TestGame.Run(330);
            Assert.Same(MainSceneController.Instance.IngameObjectivePanel, CurrentPanel);
            // After the second Escape and 330 steps, the clock must have fallen by 9 to 11, which
            // allows one unit either side of ten.
            Assert.InRange(GamePlay.Instance.MovesRemaining, seconds - 11, seconds - 9);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void QuittingFromPauseFailsTheLevel()
        {
            TestGame.Tap(Pause(), "Quit");
            LevelFailedPanel failed = MainSceneController.Instance.LevelFailedPanel;
            // Quitting must end with the failed panel both current and showing its content.
            TestGame.RunUntil(() => CurrentPanel == failed && failed.Content.activeSelf);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void TheTutorialsMenuPagesThroughTheMechanicsAndClosesBackToThePauseMenu()
        {
            TestGame.Tap(Pause(), "Tutorials");
            TestGame.Run(30);
            Tutorial tutorial = GamePlay.Instance.IngameTutorial.TutorialPanels;
            UILabel name = Field<UILabel>(tutorial, "tutorialName");
            UISprite sprite = Field<UISprite>(tutorial, "tutorialSprite");
            Assert.Same(tutorial, CurrentPanel);
            Assert.Equal("Match three", name.text);
            // On the first page, Match three, the back button is hidden.
            Assert.False(Field<GameObject>(tutorial, "backButton").activeSelf);

            TestGame.Tap(tutorial, "nextButton");
            TestGame.Tap(tutorial, "nextButton");
            // Two nexts from Match three land on Confetti, and one back then shows the vertical
            // match sprite, so that page sits between the two.
            Assert.Equal("Confetti", name.text);
            Assert.Equal("Tutorial_Confetti", sprite.spriteName);
            TestGame.Tap(tutorial, "backButton");
            Assert.Equal("Tutorial_VerticalMatch", sprite.spriteName);
            Assert.True(Field<GameObject>(tutorial, "backButton").activeSelf);

            // Closing the tutorial returns to the pause menu, not to the board.
            TestGame.Tap(tutorial, "closeButton");
            TestGame.Run(60);
            Assert.Same(MainSceneController.Instance.PausePanel, CurrentPanel);
            Assert.True(MainSceneController.Instance.PausePanel.IsShowing);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ACascadeOfTwoMatchesShowsTheComboWord()
        {
            Grid grid = BoardTests.StartLevel(1);
            BoardTests.PaintWithoutMatches(grid);
            // Over a board painted to have no matches, cell (2,0) gets colour 3 and cells 1, 3 and
            // 4 of row 0 get colour 1.
            BoardTests.Paint(grid.GetCell(2, 0), 3);
            foreach (int x in new[] { 1, 3, 4 })
                BoardTests.Paint(grid.GetCell(x, 0), 1);

            // Column 2 matches; the bottom row's items close the gap and line up three of colour 1.
            BoardTests.LineUp(grid, grid.GetCell(2, 0));
            // Two chained matches give a ComboCount of 2, which shows the single word Amazing. The
            // objective panel is current again once the word is gone.
            Assert.Equal(2, grid.ComboCount);
            RewardWordPanel words = MainSceneController.Instance.RewardWordPanel;
            Assert.Equal(new[] { "Amazing" }, words.GetComponentsInChildren<RewardWord>().Select(w => w.name));
            TestGame.RunUntil(() => !RewardWordPanel.WordShowing, 300);
            Assert.Same(MainSceneController.Instance.IngameObjectivePanel, CurrentPanel);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void TheMechanicInfoOfACollectColourMissionShowsTheCollectTutorial()
        {
            BoardTests.StartLevel(1);
            // The mission type is changed after the level starts, and the info shown must follow
            // this new first main mission.
            GamePlay.CurrentLevelData.MainMissions[0].Type = MissionType.CollectGreen;
            Tutorial tutorial = GamePlay.Instance.IngameTutorial.TutorialPanels;
            tutorial.ShowTutorialInfo();
            TestGame.Run(30);
            Assert.Equal("Tutorial_Collect", Field<UISprite>(tutorial, "tutorialSprite").spriteName);
            Assert.Equal(MissionType.CollectGreen.GetData().TutorialName, Field<UILabel>(tutorial, "tutorialName").text);
            TestGame.AssertNoExceptions();
        }
    }
}
