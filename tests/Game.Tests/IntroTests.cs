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
    }
}
