using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingSceneStartsTheSdksAndLeadsToTheIntroScreen()
        {
            TestGame.Start();
            Assert.Equal("Loading", Application.loadedLevelName);
            GlobalController globalController = GlobalController.Instance;
            Assert.NotNull(globalController);

            TestGame.RunUntil(() => Application.loadedLevelName == "Intro");
            TestGame.Run(30);

            Assert.Same(globalController, GlobalController.Instance);
            Assert.True(FB.IsInitialized);
            Assert.Equal(SceneType.Intro, globalController.CurrentScene);
            Assert.True(IntroSceneController.Instance.IntroScreen.gameObject.activeInHierarchy);
            Assert.True(globalController.UserManager.CurrentUser.Offline);
            Assert.DoesNotContain(Debug.History, e => e.Key == LogType.Exception);
        }
    }
}
