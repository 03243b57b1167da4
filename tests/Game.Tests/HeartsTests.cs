/*
 * Checks lives by driving the game through the intro, the map and its panels. Buttons are tapped
 * by name through TestGame, and frames run until a scene or state is reached. To switch accounts,
 * the "current" entry of the account file is rewritten and the game restarted. The same file's
 * "requests" array is read back to see which heart requests and gifts were sent. The user manager
 * and map controller are read through their singletons on each use, so every call sees the
 * instance current after a restart or scene load. Each test ends with TestGame.AssertNoExceptions.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Lives: none left stops a level, the timer and the time the game was closed bring them back, friends give them through the mailbox.</summary>
    public class HeartsTests
    {
        private static UserManager Users
        {
            get { return GlobalController.Instance.UserManager; }
        }

        private static MapSceneController Map
        {
            get { return MapSceneController.Instance; }
        }

        private static void SetLives(int lives)
        {
            // SaveData stores the new count right away, so a restart or the checks that follow
            // read the same value.
            Users.CurrentUser.LifeData.CurrentLives = lives;
            Users.SaveData();
        }

        /// <summary>From the intro (after a connect, if any) to the map screen.</summary>
        internal static void GoToMap(Intro intro)
        {
            TestGame.Tap(intro, "Play");
            // Waits for the controller as well as the scene name, because callers use Map, read
            // through MapSceneController.Instance, right after. Then 60 more frames run.
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen" && MapSceneController.Instance != null);
            TestGame.Run(60);
        }

        /// <summary>Logged in as that account of the Facebook file; after a restart (a quit first) when asked.</summary>
        private static Intro ConnectAs(string account, bool restart = true)
        {
            // Only a restart rewrites the file's current account. Without one the file is left as
            // it is, so the account must already be current, or the wait for its id below never
            // succeeds.
            if (restart)
            {
                JsonNode file = JsonNode.Parse(File.ReadAllText(FB.AccountFile));
                file["current"] = account;
                File.WriteAllText(FB.AccountFile, file.ToJsonString());
            }
            Intro intro = IntroTests.StartAtIntro(restart);
            TestGame.Tap(intro, "Connect");
            // Connect is done only when the logged-in user has this id and InitializedParse is
            // set.
            TestGame.RunUntil(() => Users.CurrentUser.Id == account && Users.CurrentUser.InitializedParse);
            TestGame.Run(30);
            return intro;
        }

        private static JsonArray Requests()
        {
            // Each entry holds a "to" object with an "id" and a "data" string, which is how the
            // tests read them.
            return JsonNode.Parse(File.ReadAllText(FB.AccountFile))["requests"].AsArray();
        }

        /// <summary>On the map: the ask-for-hearts panel sent to that friend.</summary>
        private static void AskForAHeart(string friend)
        {
            Map.AskForHeartsPanel.Show();
            TestGame.Run(30);
            // Rows without a user are skipped. First throws when the friend is not listed, which
            // is the case once that friend was already asked that day.
            Object.FindObjectsOfType<InviteYourFriendsItem>().First(i => i.User != null && i.User.Id == friend).Selected = true;
            TestGame.Tap(Map.AskForHeartsPanel, "OnAccept");
            TestGame.Run(30);
        }

        /// <summary>On the map: the mailbox's one message accepted; the id of its sender.</summary>
        private static string AcceptTheMessage()
        {
            TestGame.Tap(Map.MapUIPanel, "OnPressMessages");
            TestGame.Run(30);
            // Single throws unless exactly one row holds a message, so the mailbox must contain
            // exactly one when this is called.
            MessagePanelItem item = Object.FindObjectsOfType<MessagePanelItem>().Single(i => i.Message != null);
            string sender = item.User.Id;
            item.Selected = true;
            TestGame.Tap(Map.MessagePanel, "OnAccept");
            TestGame.Run(30);
            return sender;
        }

        private static void OpenLevel(int level)
        {
            UICamera.Click(Object.FindObjectsOfType<SelectLevelButton>().First(b => b.Level == level).gameObject);
            TestGame.Run(30);
        }

        [Fact]
        public void PlayAtZeroLivesOpensOutOfHearts()
        {
            GoToMap(IntroTests.StartAtIntro());
            SetLives(0);
            OpenLevel(1);
            TestGame.Tap(Map.LevelIntroPanel, "OnPressPlay");
            TestGame.Run(30);

            Assert.True(Map.OutOfHeartsPanel.Content.activeInHierarchy);
            Assert.True(Map.OutOfHeartsPanel.IsShowing);
            Assert.Equal("Map Screen", Application.loadedLevelName);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ALifeComesBackAfterTheRefillPeriod()
        {
            Intro intro = IntroTests.StartAtIntro();
            SetLives(4);
            GoToMap(intro);
            // The bar's five hearts: the missing one carved, then filled when the timer brings it.
            Heart[] hearts = Map.HeartSystem.GetComponentsInChildren<Heart>(true).Take(5).ToArray();
            Assert.Equal("Heart_Carved", hearts[4].GetComponent<UISprite>().spriteName);
            // At 10 s a frame, 170 frames are 1700 s (about 28 minutes) and the lives must still
            // be 4. Twenty more frames reach 1900 s (about 32 minutes) and must bring the fifth,
            // so the refill falls between the two. The finally block restores 1/30 even when an
            // assertion fails.
            Engine.FrameStep = 10f;
            try
            {
                TestGame.Run(170);
                Assert.Equal(4, Users.CurrentUser.LifeData.CurrentLives);
                TestGame.Run(20);
            }
            finally
            {
                Engine.FrameStep = 1f / 30f;
            }
            Assert.Equal(5, Users.CurrentUser.LifeData.CurrentLives);
            Assert.All(hearts, h => Assert.Equal("Heart", h.GetComponent<UISprite>().spriteName));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void LivesComeBackForTheTimeTheGameWasClosed()
        {
            GoToMap(IntroTests.StartAtIntro());
            Users.CurrentUser.LifeData.CurrentLives = 3;
            // Three lives with the last one 31 minutes ago. After the restart the test expects
            // exactly one life back and a countdown already below 29 minutes, which fits a
            // 30-minute period with a minute of the next one gone.
            Users.CurrentUser.LifeData.LastLifeTimestamp = System.DateTime.UtcNow.AddMinutes(-31);
            Users.SaveData();
            // Writes PlayerPrefs out before the restart below reads them back.
            PlayerPrefs.Save();

            GoToMap(IntroTests.StartAtIntro(true));
            Assert.Equal(4, Users.CurrentUser.LifeData.CurrentLives);
            Assert.StartsWith("28:", Map.HeartSystem.HeartTimer.TimerText);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AFriendAnswersAHeartRequestWithAHeart()
        {
            // The first account, already current in the file, starts with two lives and asks the
            // second account for a heart.
            GoToMap(ConnectAs("100001", false));
            SetLives(2);
            Users.SaveData();
            AskForAHeart("100002");
            JsonNode request = Requests().Single();
            Assert.Equal("100002", (string)request["to"]["id"]);
            Assert.Equal("HeartRequest", (string)request["data"]);
            // The session lost, the map's reload of the heart controls fails: Ana stays asked for today.
            FB.Logout();
            Input.PressKey(KeyCode.Escape);
            TestGame.RunUntil(() => Application.loadedLevelName == "Intro");
            TestGame.Run(60);
            GoToMap(Object.FindObjectOfType<Intro>());
            Map.AskForHeartsPanel.Show();
            TestGame.Run(30);
            Assert.DoesNotContain(Object.FindObjectsOfType<InviteYourFriendsItem>(), i => i.User != null && i.User.Id == "100002");

            GoToMap(ConnectAs("100002"));
            // After the restart as the second account, the mailbox counts one new message: the
            // first account's request.
            Assert.Equal(1, Object.FindObjectOfType<MailButton>().NewMessages);
            // The new message shakes the mail icon.
            Assert.Contains(Object.FindObjectOfType<MailButton>().GetComponentsInChildren<iTween>(), t => t.tweenName == "MailShake");
            Assert.Equal("100001", AcceptTheMessage());

            GoToMap(ConnectAs("100001"));
            // Back as the first account, the answer waits in the mailbox. Lives stay at 2 until
            // that message is accepted, which raises them to 3.
            Assert.Equal(2, Users.CurrentUser.LifeData.CurrentLives);
            AcceptTheMessage();
            Assert.Equal(3, Users.CurrentUser.LifeData.CurrentLives);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void FriendsWhoPlayedShowOnTheButtonOfTheLevelTheyReached()
        {
            // Both accounts connect once, the first without a restart. Only then does the second
            // account save level 2 as its current level.
            ConnectAs("100001", false);
            GoToMap(ConnectAs("100002"));
            Users.CurrentUser.CurrentLevel = 2;
            Users.SaveData();
            TestGame.Run(30);

            GoToMap(ConnectAs("100001"));
            Avatar[] faces = Map.Map.Buttons[2].GetComponentsInChildren<Avatar>(true);
            // Among the avatars under level button 2, including inactive ones, exactly one must be
            // active.
            Assert.Single(faces, f => f.gameObject.activeSelf);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AHeartIsGiftedToAFriendFromTheLevelIntro()
        {
            ConnectAs("100001", false);
            GoToMap(ConnectAs("100002"));
            AskForAHeart("100001");

            GoToMap(ConnectAs("100001"));
            OpenLevel(1);
            LevelIntroItem ana = Object.FindObjectsOfType<LevelIntroItem>().First(i => i.User != null && i.User.Id == "100002");
            // The heart button on the second account's row of level 1's intro sends that account a
            // gift.
            TestGame.Tap(ana, "heartButton");
            TestGame.Run(30);

            JsonNode gift = Requests().Single(r => (string)r["to"]["id"] == "100002");
            Assert.Equal("HeartGift", (string)gift["data"]);
            // Answering her request the same day sends her no second heart, nor a dialog to pick others.
            Input.PressKey(KeyCode.Escape);
            TestGame.Run(30);
            AcceptTheMessage();
            Assert.Single(Requests(), r => (string)r["to"]["id"] == "100002");
            Assert.DoesNotContain(Debug.History, e => e.Value.StartsWith("App request dialog"));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void OutOfHeartsAHeartRefillIsBoughtWithGoldAndFillsTheLives()
        {
            GoToMap(IntroTests.StartAtIntro());
            SetLives(0);
            Users.CurrentUser.Inventory.Gold = 20;
            OutOfHeartsPanel outOfHearts = Map.OutOfHeartsPanel;
            TestGame.Tap(Map.MapUIPanel, "OnPressHearts");
            TestGame.RunUntil(() => MapTests.Showing(outOfHearts));
            TestGame.Run(15);
            // offStock is tapped first and its confirmation accepted. The out-of-hearts panel must
            // show again before onStock is tapped.
            TestGame.Tap(outOfHearts, "offStock");
            BoosterTests.Confirm();
            TestGame.RunUntil(() => MapTests.Showing(outOfHearts));
            TestGame.Run(15);

            TestGame.Tap(outOfHearts, "onStock");
            // onStock opens the item info panel, and that panel's own onStock makes the purchase.
            TestGame.RunUntil(() => Map.ItemInfoPanel.IsShowing);
            TestGame.Run(15);
            TestGame.Tap(Map.ItemInfoPanel, "onStock");
            TestGame.Run(30);
            Assert.Equal(5, Users.CurrentUser.LifeData.CurrentLives);
            // Lives must reach the full five, and gold must fall from 20 by exactly the price
            // stored in the HeartRefill resource.
            Assert.Equal(20 - Resources.Load<ParsePurchasableItem>("Items/HeartRefill").Price, Users.CurrentUser.Inventory.Gold);
            TestGame.AssertNoExceptions();
        }
    }
}
