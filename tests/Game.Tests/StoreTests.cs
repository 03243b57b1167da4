/*
 * Checks the gold store and the map's prompts from the map scene. StartAtMap here returns the
 * MapSceneController once its UI panel shows, and OpenGoldPanel lists the gold pack items that are
 * active. The BillingPaidForTests flag on SoomlaStore decides whether a purchase is paid; the paid
 * test sets it inside try and clears it in finally, so later tests buy unpaid again. The prompt
 * tests set CurrentLevel directly and call the show methods to check on which levels, and for
 * which players, each prompt appears.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        public static MapSceneController StartAtMap()
        {
            TestGame.Tap(IntroTests.StartAtIntro(), "Play");
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen" && MapSceneController.Instance.MapUIPanel.IsShowing);
            TestGame.Run(30);
            return MapSceneController.Instance;
        }

        private static GoldPanelItem[] OpenGoldPanel(MapSceneController map)
        {
            TestGame.Tap(map.MapUIPanel, "OnPressGold");
            TestGame.RunUntil(() => map.GoldPanel.IsShowing);
            TestGame.Run(15);
            // Searches inactive children too, then keeps only items whose own object is active, so
            // hidden packs are not counted.
            return map.GoldPanel.GetComponentsInChildren<GoldPanelItem>(true).Where(i => i.gameObject.activeSelf).ToArray();
        }

        [Fact]
        public void BuyingAGoldPackUnpaidShowsConnectionFailedAndKeepsTheGold()
        {
            MapSceneController map = StartAtMap();
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            int gold = user.Inventory.Gold;

            GoldPanelItem[] items = OpenGoldPanel(map);
            // An empty path loads every GoldItem under Resources. The panel must show one item per
            // pack, and each pack must have price text.
            GoldItem[] packs = Resources.LoadAll<GoldItem>("");
            Assert.Equal(packs.Length, items.Length);
            Assert.All(packs, p => Assert.False(string.IsNullOrEmpty(p.MarketPriceAndCurrency)));

            TestGame.Tap(items[0], "buyButton");
            TestGame.RunUntil(() => map.ConnectingStorePanel.IsShowing);
            // Unpaid billing shows the connecting panel and then the failure panel, and neither
            // the gold nor the paid flag changes.
            TestGame.RunUntil(() => map.ConnectionFailedPanel.IsShowing);
            Assert.Equal(gold, user.Inventory.Gold);
            Assert.False(user.Inventory.PaidUser);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void APaidGoldPackAddsItsGoldAndMarksThePlayerPaid()
        {
            MapSceneController map = StartAtMap();
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            int gold = user.Inventory.Gold;
            GoldPanelItem item = OpenGoldPanel(map)[0];
            Soomla.Store.SoomlaStore.BillingPaidForTests = true;
            try
            {
                TestGame.Tap(item, "buyButton");
                TestGame.RunUntil(() => map.ConnectingStorePanel.IsShowing);
                TestGame.RunUntil(() => !map.ConnectingStorePanel.IsShowing);
            }
            finally
            {
                Soomla.Store.SoomlaStore.BillingPaidForTests = false;
            }
            // The tapped item's sprite name picks out its GoldItem, whose currency pack gives the
            // amount expected on top of the starting gold.
            int amount = Resources.LoadAll<GoldItem>("").First(g => g.SpriteName == item.GetComponentInChildren<UISprite>(true).spriteName).CurrencyPack.GetInstance<Soomla.Store.VirtualCurrencyPack>().CurrencyAmount;
            Assert.Equal(gold + amount, user.Inventory.Gold);
            Assert.True(user.Inventory.PaidUser);
            // The new gold total is also written to PlayerPrefs under the Gold key.
            Assert.Equal(gold + amount, PlayerPrefs.GetInt(PlayerPreference.Gold.ToString()));
            Assert.False(map.ConnectionFailedPanel.IsShowing);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void TheRemoveAdsPromptShowsOnItsLevelsForANeverPaidPlayer()
        {
            MapSceneController map = StartAtMap();
            GlobalController.Instance.CurrentLevel = 5;
            // At level 5 a never-paid player sees the prompt. At level 6, or at level 5 once paid,
            // it stays hidden.
            map.RemoveAds.ShowConditional();
            TestGame.RunUntil(() => map.RemoveAds.IsShowing);
            TestGame.Tap(map.RemoveAds, "OnPressLater");
            TestGame.RunUntil(() => !map.RemoveAds.IsShowing);

            GlobalController.Instance.CurrentLevel = 6;
            map.RemoveAds.ShowConditional();
            GlobalController.Instance.CurrentLevel = 5;
            GlobalController.Instance.UserManager.CurrentUser.Inventory.PaidUser = true;
            map.RemoveAds.ShowConditional();
            TestGame.Run(30);
            Assert.False(map.RemoveAds.IsShowing);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void TheRatePromptComesTenLevelsAfterTheLastAttemptAndNeverAfterRating()
        {
            MapSceneController map = StartAtMap();
            GlobalController.Instance.CurrentLevel = 6;
            map.RatePanel.LaunchRatePanel();
            TestGame.RunUntil(() => map.RatePanel.IsShowing);
            // After RescheduleRate at level 6, the prompt stays away at the same level and returns
            // at level 16, ten levels later. Once RateApp is tapped, it does not return.
            TestGame.Tap(map.RatePanel, "RescheduleRate");
            TestGame.RunUntil(() => !map.RatePanel.IsShowing);

            map.RatePanel.LaunchRatePanel();
            TestGame.Run(30);
            Assert.False(map.RatePanel.IsShowing);
            GlobalController.Instance.CurrentLevel = 16;
            map.RatePanel.LaunchRatePanel();
            TestGame.RunUntil(() => map.RatePanel.IsShowing);
            TestGame.Tap(map.RatePanel, "RateApp");
            TestGame.RunUntil(() => !map.RatePanel.IsShowing);

            map.RatePanel.LaunchRatePanel();
            TestGame.Run(30);
            Assert.False(map.RatePanel.IsShowing);
            TestGame.AssertNoExceptions();
        }
    }
}
