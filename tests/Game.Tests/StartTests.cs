/*
 * Covers start-up and the shared Fader. From the loading scene, the game must reach the intro with
 * the same GlobalController, FB initialised, an offline user and no logged exceptions. The fader's
 * alpha and colour coroutines must reach their end values, and only the fade that passed a
 * callback may call back.
 */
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

            // Getting the same instance after the scene change shows that GlobalController
            // survives loading the intro.
            Assert.Same(globalController, GlobalController.Instance);
            Assert.True(FB.IsInitialized);
            Assert.Equal(SceneType.Intro, globalController.CurrentScene);
            Assert.True(IntroSceneController.Instance.IntroScreen.gameObject.activeInHierarchy);
            Assert.True(globalController.UserManager.CurrentUser.Offline);
            Assert.DoesNotContain(Debug.History, e => e.Key == LogType.Exception);
        }

        [Fact]
        public void TheFaderFadesEachTypeItTakesAndCallsBackOnlyTheFadeThatAsked()
        {
            IntroTests.StartAtIntro();
            Fader fader = GlobalController.Instance.Fader;
            TextMesh text = new GameObject("Text").AddComponent<TextMesh>();
            UISprite sprite = new GameObject("Sprite").AddComponent<UISprite>();
            SpriteRenderer sunset = new GameObject("Sunset").AddComponent<SpriteRenderer>();
            int calls = 0;
            // Only this fade passes a callback, so a count of 1 means it fired once and the later
            // colour fades did not trigger it.
            fader.StartCoroutine(fader.AlphaFade(text, 1f, 0f, 0.5f, () => calls++));
            TestGame.Run(30);
            fader.StartCoroutine(fader.ColorFade(sprite, Color.white, Color.red, 0.5f));
            fader.StartCoroutine(fader.ColorFade(sunset, new[] { Color.white, Color.blue }, 0.5f, false));
            TestGame.Run(30);
            Assert.Equal(0f, text.color.a);
            Assert.Equal(Color.red, sprite.color);
            Assert.Equal(1, calls);
            TestGame.AssertNoExceptions();
        }
    }
}
