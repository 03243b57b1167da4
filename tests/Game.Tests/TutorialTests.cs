/*
 * Each test opens a level through BoardTests, steps engine frames until the tutorial reaches the
 * state it checks, then compares lock flags, move counts and shown text against Localization
 * strings. Input comes from simulated holds, releases, key presses and TestGame.Tap, which clicks
 * whatever the named field holds or else a child collider of that name. Every test ends with
 * AssertNoExceptions over the log. Tests run one at a time because TestGame turns off xUnit
 * parallelization, as engine and game state are static.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The in-game tutorials that a level's scripted plays run.</summary>
    public class TutorialTests
    {
        private static TutorialInGame Tutorial
        {
            get { return GamePlay.Instance.IngameTutorial; }
        }

        private static string BalloonText
        {
            // Labels are read even when inactive, and Single throws unless exactly one label has
            // text, so this also checks that only one balloon message is up.
            get { return Tutorial.GetComponentsInChildren<UILabel>(true).Select(l => l.text).Single(t => t != ""); }
        }

        [Fact]
        public void TheFirstLevelLetsOnlyItsScriptedRowSlideThenATapHandsTheBoardBack()
        {
            Grid grid = BoardTests.StartLevel(1, true);
            // Input opens once the first step is staged: only its row is free.
            TestGame.RunUntil(() => Tutorial.Activated && !InputFlags.BlockedInput);
            Assert.True(grid.GetCell(0, 0).Item.LockedByTutorial);
            Assert.False(grid.GetCell(0, 2).Item.LockedByTutorial);
            Assert.Equal(Localization.Get("Tutorial.Level1.Slide"), BalloonText);

            BoardTests.Hold(grid.GetCell(0, 0).Item, Vector2.right, 1);
            UICamera.Release(grid.GetCell(0, 0).Item.MainSprite.gameObject);
            TestGame.Run(60);
            // Only counted plays use moves: 20 after this slide and 19 after the right-way slide
            // below, so the wrong-way slide in between costs none.
            Assert.Equal(20, GamePlay.Instance.MovesRemaining);
            // A slow slide the wrong way goes back while held, and its release leaves the board open.
            BoardTests.Hold(grid.GetCell(1, 2).Item, Vector2.left, 1);
            TestGame.Run(60);
            UICamera.Release(grid.GetCell(1, 2).Item.MainSprite.gameObject);
            Assert.False(InputFlags.BlockedInput);

            BoardTests.Hold(grid.GetCell(1, 2).Item, Vector2.right, 1);
            // The items it would line up show the preview.
            Assert.Contains(grid.CellList, c => c.Item.CurrentAnimation == AnimationType.ItemPreview);
            UICamera.Release(grid.GetCell(1, 2).Item.MainSprite.gameObject);
            // The next play is a timed one: the whole board is locked while it speaks.
            TestGame.RunUntil(() => BalloonText == Localization.Get("Tutorial.Level1.Score"), 1800);
            Assert.All(grid.CellList, c => Assert.True(c.Item.LockedByTutorial));
            Assert.Equal(19, GamePlay.Instance.MovesRemaining);
            // The scripted match must have scored at least three items' worth of
            // ScoreValues.Match.
            Assert.True(MissionManager.GetPlayerMission(MissionType.Score).Amount >= 3 * ScoreValues.Match);

            // The tutorial type is searched for a non-public field of this name, then Panel's
            // fields, then child colliders.
            TestGame.Tap(Tutorial, "modalCollider");
            TestGame.RunUntil(() => !Tutorial.Activated && !InputFlags.BlockedInput, 90);
            Assert.DoesNotContain(grid.CellList, c => c.Item.LockedByTutorial);

            // The HUD is back: its pause button and the back key open the pause menu.
            SettingsPanel pause = MainSceneController.Instance.PausePanel;
            // This name is resolved the same way, so a child collider called OnPressPause also
            // works.
            TestGame.Tap(MainSceneController.Instance.IngameObjectivePanel, "OnPressPause");
            TestGame.RunUntil(() => pause.IsShowing, 60);
            TestGame.Tap(pause, "closeButton");
            TestGame.RunUntil(() => !pause.IsShowing, 60);
            TestGame.Run(30);
            Input.PressKey(KeyCode.Escape);
            TestGame.RunUntil(() => pause.IsShowing, 60);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AWordPopsUpAndGoesOnRealTimeWhileAWatchedPlayStopsGameTime()
        {
            BoardTests.StartLevel(1);
            // With game time stopped, the word panel can only close within these 60 frames if it
            // runs on real time.
            TimeKeeper.GameTimeScale = 0f;
            MainSceneController.Instance.RewardWordPanel.Show(RewardWordIdentifier.Awesome);
            TestGame.RunUntil(() => !RewardWordPanel.WordShowing, 60);
            TestGame.AssertNoExceptions();
        }

        private static string PanelText
        {
            // Unlike BalloonText this takes the first label with text, so a panel may carry
            // several filled labels.
            get { return Tutorial.TutorialPanels.GetComponentsInChildren<UILabel>(true).Select(l => l.text).First(t => t != ""); }
        }

        [Fact]
        public void OnLevel14TheWindmillIsFollowedByThreeChainedPaperKitePanels()
        {
            BoardTests.StartLevel(14, true);
            Assert.False(Tutorial.Activated);
            // The added score and a fresh objective check bring up the windmill; the test stops
            // and hides it so the kite panels after it can show.
            MissionManager.Instance.AddScore(9000, MissionType.Score);
            GamePlay.Instance.StartCoroutine(GamePlay.Instance.CheckObjectives());
            BoosterTests.StopTheWindmill().Hide();

            // Each button tap must lead to the next panel within 600 frames, and after the third
            // the tutorial must let go of input.
            foreach (string panel in new[] { "Paperkite1", "Paperkite2", "Paperkite3" })
            {
                TestGame.RunUntil(() => Tutorial.TutorialPanels.IsShowing, 600);
                Assert.Equal(Localization.Get("TutorialPanel." + panel + ".Description"), PanelText);
                TestGame.Tap(Tutorial.TutorialPanels, "inGameTutorialButton");
            }
            TestGame.RunUntil(() => !Tutorial.Activated && !InputFlags.BlockedInput);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void TheEggLevelOpensItsPanelAtTheStartAndAnotherWhenTheEggHatches()
        {
            BoardTests.StartLevel(4, true);
            TestGame.RunUntil(() => Tutorial.TutorialPanels.IsShowing);
            Assert.Equal(Localization.Get("TutorialPanel.BabyBuddy1.Description"), PanelText);
            // The opening panel holds input until its button is tapped.
            Assert.True(InputFlags.BlockedInput);

            TestGame.Tap(Tutorial.TutorialPanels, "inGameTutorialButton");
            TestGame.RunUntil(() => !Tutorial.Activated && !InputFlags.BlockedInput);
            Assert.False(Tutorial.TutorialPanels.IsShowing);

            // The hatched bird's panel follows the next move.
            BoardTests.Hatch(Grid.Instance);
            // The hatch panel is given up to 300 frames to show after the egg hatches.
            TestGame.RunUntil(() => Tutorial.TutorialPanels.IsShowing, 300);
            Assert.Equal(Localization.Get("TutorialPanel.BabyBuddy2.Description"), PanelText);
            TestGame.AssertNoExceptions();
        }
    }
}
