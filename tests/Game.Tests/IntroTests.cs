/*
 * Checks the intro scene and its settings by tapping buttons by name, then reading labels,
 * PlayerPrefs, playing audio sources and the localisation language. StartAtIntro starts the game,
 * waits for the Intro scene and returns its intro screen. With restart set, tests check what a
 * setting left behind once the game starts again. The local Tap runs 20 frames after each tap so
 * the panel it opens can be used. Taps followed by a wait for a scene use TestGame.Tap directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class IntroTests
    {
        public static Intro StartAtIntro(bool restart = false)
        {
            // restart is passed on to TestGame.Start. Tests pass true to see what persists into a
            // new start.
            TestGame.Start(restart);
            TestGame.RunUntil(() => Application.loadedLevelName == "Intro");
            TestGame.Run(30);
            return IntroSceneController.Instance.IntroScreen;
        }

        [Fact]
        public void PlayLoadsTheMapScreen()
        {
            // Uses TestGame.Tap rather than the local Tap, because the wait for the map scene
            // takes the place of the fixed 20 frames.
            TestGame.Tap(StartAtIntro(), "Play");
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");
            TestGame.Run(120);
            Assert.Equal(SceneType.MapScreen, GlobalController.Instance.CurrentScene);
            TestGame.AssertNoExceptions();
        }
    
        private static UILabel PlayLabel(Intro intro)
        {
            // Find returns null for a missing path, so a moved label makes this throw.
            return intro.transform.Find("Content/Play/Label").GetComponent<UILabel>();
        }

        /// <summary>A tap on the button of that name under root, and the frames its panel takes to open.</summary>
        internal static void Tap(Component root, string name)
        {
            TestGame.Tap(root, name);
            TestGame.Run(20);
        }

        private static SettingsPanel OpenSettings()
        {
            Tap(IntroSceneController.Instance.IntroScreen, "Settings");
            return IntroSceneController.Instance.SettingsPanel;
        }

        [Fact]
        public void SwitchingTheLanguageRelabelsTheScreenAndIsKeptAfterARestart()
        {
            Intro intro = StartAtIntro();
            Assert.Equal("Play", PlayLabel(intro).text);

            Tap(OpenSettings(), "Language");
            Tap(IntroSceneController.Instance.LanguagePanel, "Spanish");
            Assert.Equal("Jugar", PlayLabel(intro).text);

            intro = StartAtIntro(restart: true);
            Assert.Equal("Spanish", Localization.language);
            Assert.Equal("Jugar", PlayLabel(intro).text);
        }

        [Fact]
        public void TurningTheMusicOffSilencesItAndIsKeptAfterARestart()
        {
            StartAtIntro();
            Tap(OpenSettings().transform.Find("Content/Music"), "Toggle");
            // Reading with a default of 1 means the check passes only if a 0 was actually stored.
            Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", 1f));
            Assert.All(SoundManager.Instance.FindPlaying(AudioType.MenuIntro), source => Assert.Equal(0f, source.volume));

            StartAtIntro(restart: true);
            // NotEmpty comes first because Assert.All passes on an empty set. After the restart
            // the intro music must be playing, with every source at volume 0.
            Assert.NotEmpty(SoundManager.Instance.FindPlaying(AudioType.MenuIntro));
            Assert.All(SoundManager.Instance.FindPlaying(AudioType.MenuIntro), source => Assert.Equal(0f, source.volume));
            // The music slider must show the stored 0 after the restart.
            Assert.Equal(0f, OpenSettings().Content.transform.Find("Music").GetComponent<UISlider>().value);
        }

        [Fact]
        public void ASettingsSliderWithoutALabelOpensAndToggles()
        {
            StartAtIntro();
            // DestroyImmediate removes the label at once, before the panel opens, so the toggle is
            // tapped on a slider that has no label.
            Object.DestroyImmediate(IntroSceneController.Instance.SettingsPanel.transform.Find("Content/Music/Label").gameObject);
            Tap(OpenSettings().transform.Find("Content/Music"), "Toggle");
            Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", 1f));
            TestGame.AssertNoExceptions();
        }
    
        [Fact]
        public void TurningTutorialsOnReplaysABeatenLevelsTutorialAfterARestart()
        {
            StartAtIntro();
            // A saved score of 100 on level 1 marks it as beaten, so the toggled setting must
            // replay its tutorial.
            GlobalController.Instance.UserManager.CurrentUser.GetLevelData(1).Score = 100;
            GlobalController.Instance.UserManager.SaveData();
            Tap(OpenSettings().transform.Find("Content/Show Tutorials"), "Toggle");

            TestGame.Tap(StartAtIntro(restart: true), "Play");
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");
            TestGame.Run(60);
            // Buttons[0] is level 1's button on the map.
            UICamera.Click(MapSceneController.Instance.Map.Buttons[0].gameObject);
            TestGame.Run(60);
            TestGame.Tap(Object.FindObjectOfType<LevelIntroPanel>(), "OnPressPlay");
            TestGame.RunUntil(() => Application.loadedLevelName == "Main");
            TestGame.RunUntil(() => GamePlay.Instance.IngameTutorial.Activated, 1800);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void TheCreditsShowTheirText()
        {
            Tap(StartAtIntro(), "Credits");
            // Exactly these two labels, in child order.
            Assert.Equal(new[] { "Credits", "Thanks for playing!" }, IntroSceneController.Instance.CreditsPanel.GetComponentsInChildren<UILabel>().Select(l => l.text));
        }

        [Fact]
        public void FollowUsOpensTheGamesPage()
        {
            StartAtIntro();
            Tap(OpenSettings(), "Follow Us");
            Assert.StartsWith("https://www.facebook.com/", Application.OpenedURLs.Last());
        }

        [Fact]
        public void TheMapsSettingsSaveTheMusicAndSwitchTheLanguage()
        {
            MapSceneController map = StoreTests.StartAtMap();
            TestGame.Tap(map.MapUIPanel, "OnPressSettings");
            TestGame.Run(20);
            Tap(map.SettingsPanel.transform.Find("Content/Music"), "Toggle");
            Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", 1f));
            Tap(map.SettingsPanel, "Language");
            Tap(map.LanguagePanel, "Spanish");
            Assert.Equal("Spanish", Localization.language);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void TheGoldEditionGivesItsBonusOnce()
        {
            for (int start = 0; start < 2; start++)
            {
                Intro intro = StartAtIntro(restart: start > 0);
                // Reflection sets the private "gold" field of the Settings instance before each
                // Play, in the first run and after the restart alike.
                typeof(Settings).GetField("gold", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Settings.Instance, true);
                TestGame.Tap(intro, "Play");
                // The second run expects the same 125, so the bonus must not be added again after
                // the restart.
                Assert.Equal(125, GlobalController.Instance.UserManager.CurrentUser.Inventory.Gold);
            }
        }
    }
}
