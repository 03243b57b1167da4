using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BoosterTests
    {
        private static ShopPanelItem OpenShopItem(MapSceneController map, string spriteName)
        {
            map.MapUIPanel.OnPressShop();
            TestGame.Run(30);
            ShopPanelItem item = map.ShopPanel.GetComponentsInChildren<ShopPanelItem>(true)
                .First(i => i.GetComponentsInChildren<UISprite>(true).Any(s => s.spriteName == spriteName));
            item.OnClick();
            TestGame.RunUntil(() => map.ItemInfoPanel.IsShowing);
            TestGame.Run(15);
            return item;
        }

        [Fact]
        public void BuyingInTheMapShopTakesThePriceAndAddsTheItem()
        {
            MapSceneController map = StoreTests.StartAtMap();
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            user.CurrentLevel = 10;
            user.Inventory.Gold = 100;
            int kites = user.Inventory.PaperKite;
            OpenShopItem(map, "Booster_PaperKite");

            map.ItemInfoPanel.OnBuy();
            PurchaseConfirmationPanel confirm = GlobalController.Instance.PurchaseConfirmationPanel;
            TestGame.RunUntil(() => confirm.IsShowing);
            confirm.OnPressConfirm();
            confirm.OnPressOK();
            TestGame.Run(30);
            Assert.Equal(100 - Resources.Load<ParsePurchasableItem>("Items/PaperKite").Price, user.Inventory.Gold);
            Assert.Equal(kites + 1, user.Inventory.PaperKite);
            Assert.False(GlobalController.Instance.GoldPanel.IsShowing);
            TestGame.AssertNoExceptions();
        }

        /// <summary>The level's booster button, then the booster panel's item whose sprite starts with spriteName.</summary>
        private static StoreItem OpenBooster(string spriteName)
        {
            MainSceneController.Instance.IngameObjectivePanel.OnPressBooster();
            TestGame.RunUntil(() => MainSceneController.Instance.BoosterPanel.IsShowing);
            TestGame.Run(15);
            StoreItem item = MainSceneController.Instance.BoosterPanel.GetComponentsInChildren<StoreItem>(true)
                .First(i => i.gameObject.activeInHierarchy && i.GetComponentsInChildren<UISprite>(true).Any(s => s.spriteName.StartsWith(spriteName)));
            item.OnBuy();
            TestGame.Run(15);
            return item;
        }

        [Fact]
        public void BuyingFiveMovesInALevelCostsItsPriceAndAddsFiveMoves()
        {
            BoardTests.StartLevel(1);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            user.CurrentLevel = 1;
            user.Inventory.Gold = 100;
            int moves = GamePlay.Instance.MovesRemaining;
            StoreItem item = OpenBooster("Booster_ExtraMoves");
            ItemInfoPanel info = GlobalController.Instance.ItemInfoPanel;
            Assert.True(info.IsShowing);

            info.OnBuy();
            PurchaseConfirmationPanel confirm = GlobalController.Instance.PurchaseConfirmationPanel;
            TestGame.RunUntil(() => confirm.IsShowing);
            confirm.OnPressConfirm();
            confirm.OnPressOK();
            TestGame.RunUntil(() => MainSceneController.Instance.BoosterPanel.IsShowing);
            Assert.Equal(1, user.Inventory.ExtraMoves);
            item.OnBuy();
            TestGame.RunUntil(() => info.IsShowing);
            info.OnPressActivate();
            TestGame.Run(60);

            Assert.Equal(100 - Resources.Load<ParsePurchasableItem>("Items/ExtraMoves").Price, user.Inventory.Gold);
            Assert.Equal(0, user.Inventory.ExtraMoves);
            Assert.Equal(moves + 5, GamePlay.Instance.MovesRemaining);
            Assert.False(InputFlags.BlockedInput);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void InALevelALockedBoosterShowsItsLevelAndTooLittleGoldOpensTheGoldPanel()
        {
            BoardTests.StartLevel(1);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            user.Inventory.Gold = 0;
            OpenBooster("Booster_PaperKite");
            Assert.True(GlobalController.Instance.LockedBoosterPanel.IsShowing);
            Assert.Contains(GlobalController.Instance.LockedBoosterPanel.GetComponentsInChildren<UILabel>(true), l => l.text == "6");
            Assert.False(GlobalController.Instance.ItemInfoPanel.IsShowing);

            user.CurrentLevel = 1;
            OpenBooster("Booster_ExtraMoves");
            GlobalController.Instance.ItemInfoPanel.OnBuy();
            TestGame.RunUntil(() => GlobalController.Instance.GoldPanel.IsShowing);
            Assert.False(GlobalController.Instance.PurchaseConfirmationPanel.IsShowing);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void APaperKiteRemovesTheLineOfTheSwipe()
        {
            Grid grid = BoardTests.StartLevel(1);
            BoardTests.PaintWithoutMatches(grid);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            user.CurrentLevel = 6;
            user.Inventory.PaperKite = 1;
            OpenBooster("Booster_PaperKite");
            GlobalController.Instance.ItemInfoPanel.OnPressActivate();
            TestGame.Run(30);
            Cell kite = grid.CellList.Single(c => c.Item.Type == ItemType.PaperKite);
            Cell[] row = grid.CellList.Where(c => c.GridPosition.y == kite.GridPosition.y).ToArray();
            int score = MissionManager.GetPlayerMission(MissionType.Score).Amount;

            Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(100f, 600f) } };
            Engine.Step();
            Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(400f, 600f) } };
            Engine.Step();
            Input.touches = new Touch[0];
            TestGame.RunUntil(() => BoosterManager.Instance.ActivatedBooster == null && !InputFlags.BlockedInput, 1800);
            TestGame.Run(30);

            Assert.Equal(0, user.Inventory.PaperKite);
            Assert.DoesNotContain(grid.CellList, c => c.Item.Type == ItemType.PaperKite);
            // Every colour item of the kite's row is taken along and scores 20.
            Assert.True(MissionManager.GetPlayerMission(MissionType.Score).Amount >= score + 20 * (row.Length - 1));
            TestGame.AssertNoExceptions();
        }

        /// <summary>Once the bonus windmill shows, lets it turn a while and taps it to a stop, until its prize shows.</summary>
        internal static BonusPrizePanel StopTheWindmill(int maxFrames = 900)
        {
            TestGame.RunUntil(() => MainSceneController.Instance.BonusPopup.IsShowing, maxFrames);
            TestGame.Run(95);
            GamePlay.Instance.Minigames.Windmill.TapToStop();
            BonusPrizePanel panel = MainSceneController.Instance.BonusPrizePanel;
            TestGame.RunUntil(() => panel.IsShowing);
            return panel;
        }

        [Fact]
        public void AMetBonusRunsTheWindmillAndAwardsThePrizeItShows()
        {
            BoardTests.StartLevel(1);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            UserInventory before = new UserInventory { Gold = user.Inventory.Gold, ExtraMoves = user.Inventory.ExtraMoves, PaperKite = user.Inventory.PaperKite, MultiColourBomb = user.Inventory.MultiColourBomb };
            int lives = user.LifeData.CurrentLives;
            // Level 1's BONUS line asks for 4000 points; the check after a move finds it met.
            MissionManager.Instance.AddScore(4000, MissionType.Score);
            GamePlay.Instance.StartCoroutine(GamePlay.Instance.CheckObjectives());
            BonusPrizePanel panel = StopTheWindmill();
            WindMill windmill = GamePlay.Instance.Minigames.Windmill;
            int score = MissionManager.GetPlayerMission(MissionType.Score).Amount;

            string[] shown = panel.GetComponentsInChildren<UISprite>(true).Select(s => s.spriteName).ToArray();
            MiniGamePrize prize = Resources.LoadAll<MiniGamePrize>("MiniGame Prizes").Single(p => shown.Contains(p.SpriteName));
            switch (prize.PrizeType)
            {
                case MiniGamePrizeType.PaperKiteBooster: Assert.Equal(before.PaperKite + 1, user.Inventory.PaperKite); break;
                case MiniGamePrizeType.MultiColorBomb: Assert.Equal(before.MultiColourBomb + 1, user.Inventory.MultiColourBomb); break;
                case MiniGamePrizeType.X1GoldCoin: Assert.Equal(before.Gold + 1, user.Inventory.Gold); break;
                case MiniGamePrizeType.X5GoldCoin: Assert.Equal(before.Gold + 5, user.Inventory.Gold); break;
                case MiniGamePrizeType.X5ExtraMoves: Assert.Equal(before.ExtraMoves + 1, user.Inventory.ExtraMoves); break;
                case MiniGamePrizeType.X1000Confettis: Assert.Equal(4000 + 1000, score); break;
                case MiniGamePrizeType.X3000Confettis: Assert.Equal(4000 + 3000, score); break;
                case MiniGamePrizeType.X5000Confettis: Assert.Equal(4000 + 5000, score); break;
                case MiniGamePrizeType.Heart: Assert.Equal(lives + 1, user.LifeData.CurrentLives); break;
            }
            Assert.True(user.GetLevelData(1).PlayedMinigame);

            panel.Hide();
            TestGame.RunUntil(() => !windmill.Initialized && !MainSceneController.Instance.BonusPopup.IsShowing);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void OutOfMovesTheOfferedFiveMovesAreBoughtAndUsedAtOnce()
        {
            Grid grid = BoardTests.StartLevel(1);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            user.Inventory.Gold = 100;
            GamePlay.Instance.MovesRemaining = 1;
            BoardTests.PaintWithoutMatches(grid);
            BoardTests.Paint(grid.GetCell(2, 1), 0);
            BoardTests.Paint(grid.GetCell(2, 2), 0);
            BoardTests.Paint(grid.GetCell(1, 0), 0);
            BoardTests.Drag(grid.GetCell(1, 0).Item, Vector2.right);
            NoMoreMovesPanel noMoreMoves = MainSceneController.Instance.NoMoreMovesPanel;
            TestGame.RunUntil(() => noMoreMoves.IsShowing);

            noMoreMoves.OnPressKeepPlaying();
            ItemInfoPanel info = GlobalController.Instance.ItemInfoPanel;
            TestGame.RunUntil(() => info.IsShowing);
            info.OnBuy();
            PurchaseConfirmationPanel confirm = GlobalController.Instance.PurchaseConfirmationPanel;
            TestGame.RunUntil(() => confirm.IsShowing);
            confirm.OnPressConfirm();
            confirm.OnPressOK();
            TestGame.RunUntil(() => !InputFlags.BlockedInput && !info.IsShowing);
            TestGame.Run(30);

            Assert.Equal(5, GamePlay.Instance.MovesRemaining);
            Assert.Equal(100 - Resources.Load<ParsePurchasableItem>("Items/ExtraMoves").Price, user.Inventory.Gold);
            Assert.Equal(0, user.Inventory.ExtraMoves);
            Assert.False(noMoreMoves.IsShowing);
            Assert.True(grid.gameObject.activeInHierarchy);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AMulticolourBombTurnsAColourItemIntoAMulticolour()
        {
            Grid grid = BoardTests.StartLevel(1);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            user.CurrentLevel = 10;
            user.Inventory.MultiColourBomb = 1;
            OpenBooster("Booster_MultiColorBomb");
            GlobalController.Instance.ItemInfoPanel.OnPressActivate();
            TestGame.Run(30);

            Assert.Single(grid.CellList, c => c.Item.Type == ItemType.Multicolor);
            Assert.Equal(0, user.Inventory.MultiColourBomb);
            Assert.False(InputFlags.BlockedInput);
            TestGame.AssertNoExceptions();
        }
    }
}
