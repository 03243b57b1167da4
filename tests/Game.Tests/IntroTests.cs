using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class IntroTests
    {
        public static Intro StartAtIntro(bool restart = false)
        {
            TestGame.Start(restart);
            TestGame.RunUntil(() => Application.loadedLevelName == "Intro");
            TestGame.Run(30);
            return IntroSceneController.Instance.IntroScreen;
        }

        [Fact]
        public void PlayLoadsTheMapScreen()
        {
            StartAtIntro().OnPressPlay();
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");
            TestGame.Run(120);
            Assert.Equal(SceneType.MapScreen, GlobalController.Instance.CurrentScene);
            TestGame.AssertNoExceptions();
        }
    
        private static UILabel PlayLabel(Intro intro)
        {
            return intro.transform.Find("Content/Play/Label").GetComponent<UILabel>();
        }

        [Fact]
        public void SwitchingTheLanguageRelabelsTheScreenAndIsKeptAfterARestart()
        {
            Intro intro = StartAtIntro();
            Assert.Equal("Play", PlayLabel(intro).text);

            IntroSceneController scene = IntroSceneController.Instance;
            scene.LanguagePanel.Show();
            TestGame.Run(20);
            UICamera.Click(scene.LanguagePanel.transform.Find("Scroll View/Spanish").gameObject);
            TestGame.Run(5);
            Assert.Equal("Jugar", PlayLabel(intro).text);

            intro = StartAtIntro(restart: true);
            Assert.Equal("Spanish", Localization.language);
            Assert.Equal("Jugar", PlayLabel(intro).text);
        }

        [Fact]
        public void TurningTheMusicOffSilencesItAndIsKeptAfterARestart()
        {
            StartAtIntro();
            SettingsPanel settings = IntroSceneController.Instance.SettingsPanel;
            settings.OnPressMainMenu();
            settings.Show();
            TestGame.Run(20);
            UICamera.Click(settings.transform.Find("Music/Toggle").gameObject);
            TestGame.Run(20);
            Assert.Equal(0f, PlayerPrefs.GetFloat("MusicVolume", 1f));
            Assert.All(SoundManager.Instance.FindPlaying(AudioType.MenuIntro), source => Assert.Equal(0f, source.volume));

            StartAtIntro(restart: true);
            Assert.NotEmpty(SoundManager.Instance.FindPlaying(AudioType.MenuIntro));
            Assert.All(SoundManager.Instance.FindPlaying(AudioType.MenuIntro), source => Assert.Equal(0f, source.volume));
            Assert.Equal(0f, IntroSceneController.Instance.SettingsPanel.transform.Find("Music").GetComponent<UISlider>().value);
        }
    
        [Fact]
        public void TheGoldEditionGivesItsBonusOnce()
        {
            for (int start = 0; start < 2; start++)
            {
                Intro intro = StartAtIntro(restart: start > 0);
                typeof(Settings).GetField("gold", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Settings.Instance, true);
                intro.OnPressPlay();
                Assert.Equal(125, GlobalController.Instance.UserManager.CurrentUser.Inventory.Gold);
            }
        }
    }
}
