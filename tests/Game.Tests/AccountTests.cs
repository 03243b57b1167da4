/*
 * Drives the game end to end through the TestGame and IntroTests helpers to check accounts. It
 * covers offline progress kept across a restart, connecting moving that progress into a Parse
 * UserData row, friend invites written to FB.AccountFile, the offline warning, installations with
 * heart-request pushes, and logout. Each test starts at the intro, taps named buttons and runs
 * frames. It then reads state from the UserManager, PlayerPrefs, Parse queries or the account
 * file. Restart starts the intro again on the same data, so only what was saved beforehand can be
 * seen after it.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Parse;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Accounts and saves: the offline player's prefs, the Facebook login with its Parse row, invites, logout.</summary>
    public class AccountTests
    {
        /// <summary>
        /// Read anew on each use, so after Restart it refers to whichever GlobalController is
        /// current rather than one captured earlier.
        /// </summary>
        private static UserManager Users
        {
            get { return GlobalController.Instance.UserManager; }
        }

        /// <summary>A score on level 1 and some gold, saved the way GamePlay.SaveLevelData saves a won level.</summary>
        private static void ReachScore(int score, int gold)
        {
            Users.CurrentUser.GetLevelData(1).Score = score;
            Users.CurrentUser.Inventory.Gold = gold;
            // SaveData must come after both changes; the restart checks see only what it wrote.
            Users.SaveData();
        }

        /// <summary>A quit, then the game started again on the same data folder.</summary>
        private static Intro Restart()
        {
            return IntroTests.StartAtIntro(true);
        }

        private static void Connect(Intro intro)
        {
            TestGame.Tap(intro, "Connect");
            // Both conditions are needed because the user stops being offline before Parse is
            // ready. The 30 extra frames let the work started by the login settle before the test
            // reads anything.
            TestGame.RunUntil(() => !Users.CurrentUser.Offline && Users.CurrentUser.InitializedParse);
            TestGame.Run(30);
        }

        private static ParseObject UserRow(string id)
        {
            // SingleOrDefault gives null when no row has this id and throws when more than one
            // does. Reading the row after a second connect therefore also checks that no duplicate
            // row was made.
            return ParseObject.GetQuery("UserData").WhereEqualTo("UserId", id).FindAsync().Result.SingleOrDefault();
        }

        [Fact]
        public void OfflineScoreAndGoldOutliveARestart()
        {
            TestGame.Tap(IntroTests.StartAtIntro(), "Play");
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");
            ReachScore(1234, 77);

            Restart();
            Assert.True(Users.CurrentUser.Offline);
            Assert.Equal(1234, Users.CurrentUser.GetLevelData(1).Score);
            // Level 2 was never scored, so 0 shows that restoring touched only the level that was
            // saved.
            Assert.Equal(0, Users.CurrentUser.GetLevelData(2).Score);
            Assert.Equal(77, Users.CurrentUser.Inventory.Gold);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ConnectTakesTheOfflineProgressToParseAndReadsItBack()
        {
            IntroTests.StartAtIntro();
            ReachScore(500, 42);
            Connect(Restart());
            Assert.Equal("100001", Users.CurrentUser.Id);
            Assert.Equal("Sam", Users.CurrentUser.FirstName);
            // The row keeps inventory and scores as delimited strings. Only their leading fields
            // are checked: gold 42 first, and level 1's score 500 followed by 0.
            Assert.StartsWith("42:", UserRow("100001").Get<string>("Inventory"));
            Assert.StartsWith("500:0|", UserRow("100001").Get<string>("Score"));

            // Gold changes from 42 to 60 while the score stays the same. Reading 60 back after
            // reconnecting shows the later local save reached the account rather than the first
            // upload.
            ReachScore(500, 60);
            TestGame.Run(10);
            Connect(Restart());
            Assert.Equal("100001", Users.CurrentUser.Id);
            Assert.Equal(60, Users.CurrentUser.Inventory.Gold);
            Assert.Equal(500, Users.CurrentUser.GetLevelData(1).Score);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void InvitingTwoFriendsSendsThemOneRequest()
        {
            Connect(IntroTests.StartAtIntro());
            InviteYourFriendsPanel panel = IntroSceneController.Instance.InviteFriendsPanel;
            Assert.True(panel.Content.activeInHierarchy);
            // Items without a User are not friends, so five friend entries are expected.
            InviteYourFriendsItem[] items = Object.FindObjectsOfType<InviteYourFriendsItem>().Where(i => i.User != null).ToArray();
            Assert.Equal(5, items.Length);
            items[0].Selected = true;
            items[1].Selected = true;
            IntroTests.Tap(panel, "acceptButton");
            TestGame.Run(30);

            JsonArray requests = JsonNode.Parse(File.ReadAllText(FB.AccountFile))["requests"].AsArray();
            Assert.Equal(2, requests.Count);
            string[] to = requests.Select(r => (string)r["to"]["id"]).OrderBy(id => id).ToArray();
            Assert.Equal(new[] { items[0].User.Id, items[1].User.Id }.OrderBy(id => id), to);
            // The part of each request id before '_' matches, so the two friends got one request
            // between them, not one each.
            Assert.Equal((string)requests[0]["id"].ToString().Split('_')[0], (string)requests[1]["id"].ToString().Split('_')[0]);
            Assert.All(requests, r => Assert.Equal("100001", (string)r["from"]["id"]));

            // Shown without a transition: asking for more friends than there are locks the accept button until a showing asks no more.
            panel.PopupButtonsOnShow = false;
            panel.Show(6);
            TestGame.Run(30);
            panel.Hide();
            TestGame.Run(30);
            panel.Show(0);
            TestGame.Run(30);
            Object.FindObjectsOfType<InviteYourFriendsItem>().First(i => i.User != null).Selected = true;
            IntroTests.Tap(panel, "acceptButton");
            // Two requests from before plus the one just sent make three, which shows Show(0)
            // unlocked the accept button again.
            Assert.Equal(3, JsonNode.Parse(File.ReadAllText(FB.AccountFile))["requests"].AsArray().Count);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ALoggedInPlayerWithoutNetworkSeesTheOfflineWarningUntilItComesBack()
        {
            Connect(IntroTests.StartAtIntro());
            GameObject warning = GlobalController.Instance.transform.Find("Offline Warning").gameObject;
            Assert.False(warning.activeSelf);
            Application.internetReachability = NetworkReachability.NotReachable;
            // 90 frames give the game time to notice the change of reachability, both when the
            // network drops and when it returns.
            TestGame.Run(90);
            Assert.True(warning.activeSelf);
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            TestGame.Run(90);
            Assert.False(warning.activeSelf);
        }

        [Fact]
        public void ALoginKeepsTheInstallationAndAskingAFriendForAHeartPushesToTheirs()
        {
            Intro intro = IntroTests.StartAtIntro();
            Connect(intro);
            ParseObject mine = ParseObject.GetQuery("_Installation").WhereEqualTo("UserId", "100001").FindAsync().Result.Single();
            // The installation saved for user 100001 must be the one whose ObjectId is remembered
            // under "currentInstallation".
            Assert.Equal(mine.ObjectId, PlayerPrefs.GetString("currentInstallation"));
            // Ana's phone, where she plays too.
            ParseObject anas = ParseObject.Create("_Installation");
            anas["UserId"] = "100002";
            anas.SaveAsync();

            TestGame.Tap(intro, "Play");
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");
            TestGame.Run(60);
            AskForHeartsPanel ask = MapSceneController.Instance.AskForHeartsPanel;
            ask.Show();
            TestGame.Run(30);
            Object.FindObjectsOfType<InviteYourFriendsItem>().First(i => i.User != null && i.User.Id == "100002").Selected = true;
            TestGame.Tap(ask, "OnAccept");
            TestGame.Run(30);
            // Looking up the push by Ana's installation shows the heart request went to her
            // device, not the player's.
            ParseObject push = ParseObject.GetQuery("_Push").WhereEqualTo("installation", anas.ObjectId).FindAsync().Result.Single();
            Assert.Equal("RequestHeart", push.Get<string>("pushType"));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void LogoutGivesBackTheOfflinePlayer()
        {
            IntroTests.StartAtIntro();
            ReachScore(300, 12);
            Intro intro = Restart();
            Connect(intro);
            TestGame.Tap(intro, "Logout");
            TestGame.Run(10);

            Assert.True(Users.CurrentUser.Offline);
            Assert.Equal(12, Users.CurrentUser.Inventory.Gold);
            Assert.Equal(300, Users.CurrentUser.GetLevelData(1).Score);
            // Logout must end both the Facebook session and the Parse user, while the local
            // progress of 300 and 12 stays.
            Assert.False(Users.FacebookWrapper.FBIsLoggedIn());
            Assert.Null(ParseUser.CurrentUser);
            TestGame.AssertNoExceptions();
        }
    }
}
