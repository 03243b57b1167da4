/*
 * Tests buying and using boosters, in the map shop and inside a level, by tapping panel buttons
 * through TestGame and stepping frames. OpenShopItem, OpenBooster and PickBooster each open a
 * panel and tap an entry chosen by its sprite name, which leaves the item info panel in front.
 * Confirm then completes the two-step purchase confirmation. Before each flow, the tests set the
 * user's gold, level and inventory directly so that unlocks and prices are known. They then check
 * inventory, moves and panels against prices loaded from Resources. StopTheWindmill drives the
 * bonus minigame until its prize panel shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class BoosterTests
    {
        /// <summary>
        /// Opens the map shop and taps buy on the first entry with a sprite named exactly
        /// spriteName. Returns once the item info panel shows, plus 15 frames.
        /// </summary>
        private static ShopPanelItem OpenShopItem(MapSceneController map, string spriteName)
        {
            TestGame.Tap(map.MapUIPanel, "OnPressShop");
            TestGame.Run(30);
            // Passing true includes inactive children, so entries not yet shown are still found.
            // First throws if nothing matches, which fails the test.
            ShopPanelItem item = map.ShopPanel.GetComponentsInChildren<ShopPanelItem>(true)
                .First(i => i.GetComponentsInChildren<UISprite>(true).Any(s => s.spriteName == spriteName));
            TestGame.Tap(item, "buyButton");
            TestGame.RunUntil(() => map.ItemInfoPanel.IsShowing);
            TestGame.Run(15);
            return item;
        }

        /// <summary>Once the purchase confirmation shows, its confirm and then its OK.</summary>
        internal static void Confirm()
        {
            PurchaseConfirmationPanel confirm = GlobalController.Instance.PurchaseConfirmationPanel;
            TestGame.RunUntil(() => confirm.IsShowing);
            TestGame.Run(15);
            // The two stages are tapped back to back, with no frames stepped between them.
            TestGame.Tap(confirm, "preConfirmation");
            TestGame.Tap(confirm, "postConfirmation");
        }

        [Fact]
        public void BuyingInTheMapShopTakesThePriceAndAddsTheItem()
        {
            MapSceneController map = StoreTests.StartAtMap();
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            // Level 10 is above the paper kite's unlock level of 6 (shown by the locked-booster
            // test). The gold of 100 is the base the price is subtracted from below.
            user.CurrentLevel = 10;
            user.Inventory.Gold = 100;
            int kites = user.Inventory.PaperKite;
            OpenShopItem(map, "Booster_PaperKite");

            // offStock is the path for buying when the item is not owned. onStock spends one
            // already owned, as the five-moves test shows.
            TestGame.Tap(map.ItemInfoPanel, "offStock");
            Confirm();
            TestGame.Run(30);
            // The expected gold follows the price asset. For example, a price of 30 leaves 70.
            Assert.Equal(100 - Resources.Load<ParsePurchasableItem>("Items/PaperKite").Price, user.Inventory.Gold);
            Assert.Equal(kites + 1, user.Inventory.PaperKite);
            // The gold was enough, so the panel for getting more gold must not have opened.
            Assert.False(GlobalController.Instance.GoldPanel.IsShowing);
            TestGame.AssertNoExceptions();
        }

        /// <summary>The level's booster button, then the booster panel's item whose sprite starts with spriteName.</summary>
        private static void OpenBooster(string spriteName)
        {
            // Gives the HUD 30 frames before its booster button is tapped.
            TestGame.Run(30);
            TestGame.Tap(MainSceneController.Instance.IngameObjectivePanel, "boosterButton");
            PickBooster(spriteName);
        }

        /// <summary>Once the booster panel shows, a tap on its item whose sprite starts with spriteName.</summary>
        private static void PickBooster(string spriteName)
        {
            TestGame.RunUntil(() => MainSceneController.Instance.BoosterPanel.IsShowing);
            TestGame.Run(15);
            // Only entries active in the hierarchy count, and StartsWith lets sprite names with
            // suffixes match.
            StoreItem item = MainSceneController.Instance.BoosterPanel.GetComponentsInChildren<StoreItem>(true)
                .First(i => i.gameObject.activeInHierarchy && i.GetComponentsInChildren<UISprite>(true).Any(s => s.spriteName.StartsWith(spriteName)));
            TestGame.Tap(item, "buyButton");
            // 45 frames for the panel the entry opens, either the item info panel or the locked
            // booster panel.
            TestGame.Run(45);
        }

        [Fact]
        public void BuyingFiveMovesInALevelCostsItsPriceAndAddsFiveMoves()
        {
            BoardTests.StartLevel(1);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            // Level 1 with 100 gold, so extra moves can be bought and paid for.
            user.CurrentLevel = 1;
            user.Inventory.Gold = 100;
            int moves = GamePlay.Instance.MovesRemaining;
            OpenBooster("Booster_ExtraMoves");
            ItemInfoPanel info = GlobalController.Instance.ItemInfoPanel;
            Assert.True(info.IsShowing);

            // Buys first, which raises ExtraMoves to 1. The panel is then picked again, and
            // onStock spends the owned moves, bringing the count back to 0 and adding five moves.
            TestGame.Tap(info, "offStock");
            Confirm();
            Assert.Equal(1, user.Inventory.ExtraMoves);
            PickBooster("Booster_ExtraMoves");
            TestGame.Tap(info, "onStock");
            TestGame.Run(60);

            Assert.Equal(100 - Resources.Load<ParsePurchasableItem>("Items/ExtraMoves").Price, user.Inventory.Gold);
            Assert.Equal(0, user.Inventory.ExtraMoves);
            Assert.Equal(moves + 5, GamePlay.Instance.MovesRemaining);
            // Input must be unblocked once the moves are applied.
            Assert.False(InputFlags.BlockedInput);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void InALevelALockedBoosterShowsItsLevelAndTooLittleGoldOpensTheGoldPanel()
        {
            BoardTests.StartLevel(1);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            // No gold at all, so a buy further down must open the gold panel instead of the
            // confirmation.
            user.Inventory.Gold = 0;
            OpenBooster("Booster_PaperKite");
            Assert.True(GlobalController.Instance.LockedBoosterPanel.IsShowing);
            // The locked panel shows the kite's unlock level as a label reading 6.
            Assert.Contains(GlobalController.Instance.LockedBoosterPanel.GetComponentsInChildren<UILabel>(true), l => l.text == "6");
            Assert.False(GlobalController.Instance.ItemInfoPanel.IsShowing);

            // The user is put at level 1, as in the five-moves test, before extra moves is picked.
            user.CurrentLevel = 1;
            // Closing the locked booster's panel goes back to the booster panel.
            TestGame.Run(15);
            TestGame.Tap(GlobalController.Instance.LockedBoosterPanel, "closeButton");
            PickBooster("Booster_ExtraMoves");
            TestGame.Tap(GlobalController.Instance.ItemInfoPanel, "offStock");
            TestGame.RunUntil(() => GlobalController.Instance.GoldPanel.IsShowing);
            Assert.False(GlobalController.Instance.PurchaseConfirmationPanel.IsShowing);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void APaperKiteRemovesTheLineOfTheSwipeAndTheBoardTakesTheNextMoveOnceItsCascadeIsOver()
        {
            Grid grid = BoardTests.StartLevel(1);
            BoardTests.PaintWithoutMatches(grid);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            // Level 6 unlocks the kite, and onStock spends the one owned kite, leaving 0.
            user.CurrentLevel = 6;
            user.Inventory.PaperKite = 1;
            OpenBooster("Booster_PaperKite");
            TestGame.Tap(GlobalController.Instance.ItemInfoPanel, "onStock");
            TestGame.Run(30);
            // onStock places one paper kite item on the board. Single fails if there are none or
            // several.
            Cell kite = grid.CellList.Single(c => c.Item.Type == ItemType.PaperKite);
            // The kite's whole row, used for the minimum score below.
            Cell[] row = grid.CellList.Where(c => c.GridPosition.y == kite.GridPosition.y).ToArray();
            int score = MissionManager.GetPlayerMission(MissionType.Score).Amount;

            // A raw swipe made of touch states: it begins at x 100 and ends at x 400 on the same
            // y, one frame each. The touches are then cleared so none stays held.
            Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(100f, 600f) } };
            Engine.Step();
            Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(400f, 600f) } };
            Engine.Step();
            Input.touches = new Touch[0];
            TestGame.RunUntil(() => !InputFlags.BlockedInput, 1800);
            // Every colour item of the kite's row is taken along and scores 20.
            Assert.True(MissionManager.GetPlayerMission(MissionType.Score).Amount >= score + 20 * (row.Length - 1));

            // A move as soon as the board takes input: the kite's cascade is over, and the board takes input again.
            BoardTests.PaintWithoutMatches(grid);
            // A normal match as soon as input returns, so the checks after it see the state once
            // the kite's cascade has finished.
            BoardTests.Paint(grid.GetCell(2, 0), 3);
            BoardTests.LineUp(grid, grid.GetCell(2, 0));
            // No booster stays active once the cascade is over.
            Assert.Null(BoosterManager.Instance.ActivatedBooster);
            Assert.True(MainSceneController.Instance.IngameObjectivePanel.IsShowing);
            Assert.Equal(0, user.Inventory.PaperKite);
            Assert.DoesNotContain(grid.CellList, c => c.Item.Type == ItemType.PaperKite);
            TestGame.AssertNoExceptions();
        }

        /// <summary>Once the bonus windmill shows, lets it turn a while and taps it to a stop, until its prize shows.</summary>
        internal static BonusPrizePanel StopTheWindmill(int maxFrames = 900)
        {
            // maxFrames bounds the wait for the popup, 900 frames by default.
            TestGame.RunUntil(() => MainSceneController.Instance.BonusPopup.IsShowing, maxFrames);
            // The windmill turns for 95 frames before the tap stops it.
            TestGame.Run(95);
            TestGame.Tap(GamePlay.Instance.Minigames.Windmill, "tapButtonCollider");
            BonusPrizePanel panel = MainSceneController.Instance.BonusPrizePanel;
            TestGame.RunUntil(() => panel.IsShowing);
            return panel;
        }

        [Theory]
        [InlineData(MiniGamePrizeType.X1000Confettis)]
        [InlineData(MiniGamePrizeType.PaperKiteBooster)]
        public void AMetBonusRunsTheWindmillAndAwardsThePrizeItShows(MiniGamePrizeType prizeType)
        {
            BoardTests.StartLevel(1);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            int kites = user.Inventory.PaperKite;
            // The windmill stops on this prize alone: points pulse the score label, a booster the booster button.
            GamePlay.CurrentLevelData.PrizeChances.RemoveAll(c => c.PrizeType != prizeType);
            // Level 1's BONUS line asks for 4000 points; the check after a move finds it met.
            MissionManager.Instance.AddScore(4000, MissionType.Score);
            // CheckObjectives is a coroutine, so it is started on GamePlay rather than called
            // directly.
            GamePlay.Instance.StartCoroutine(GamePlay.Instance.CheckObjectives());
            BonusPrizePanel panel = StopTheWindmill();
            WindMill windmill = GamePlay.Instance.Minigames.Windmill;
            int score = MissionManager.GetPlayerMission(MissionType.Score).Amount;

            // The prize's sprite name is read from the MiniGame Prizes assets. Single fails if two
            // prizes share the type.
            string sprite = Resources.LoadAll<MiniGamePrize>("MiniGame Prizes").Single(p => p.PrizeType == prizeType).SpriteName;
            Assert.Contains(panel.GetComponentsInChildren<UISprite>(true), s => s.spriteName == sprite);
            if (prizeType == MiniGamePrizeType.PaperKiteBooster)
                Assert.Equal(kites + 1, user.Inventory.PaperKite);
            else
                Assert.Equal(4000 + 1000, score);
            // The user's data for level 1 records that its minigame was played.
            Assert.True(user.GetLevelData(1).PlayedMinigame);

            TestGame.Run(30);
            TestGame.Tap(panel, "closeButton");
            // The windmill goes, the HUD pulses the part that took the prize and its buttons pop in again.
            IngameObjectivePanel hud = MainSceneController.Instance.IngameObjectivePanel;
            // Waits until the windmill is no longer initialised, the popup is hidden and the HUD's
            // buttons are shown again.
            TestGame.RunUntil(() => !windmill.Initialized && !MainSceneController.Instance.BonusPopup.IsShowing && hud.PopupButtonsOnShow);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void OutOfMovesTheOfferedFiveMovesAreBoughtAndUsedAtOnce()
        {
            Grid grid = BoardTests.StartLevel(1);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            user.Inventory.Gold = 100;
            // One move left, so the match below uses the last move and brings up the no-more-moves
            // panel.
            GamePlay.Instance.MovesRemaining = 1;
            BoardTests.PaintWithoutMatches(grid);
            // Cells (2,1), (2,2) and (1,0) take colour 0. Sliding row 0 right by one cell moves
            // (1,0) to (2,0), making three of colour 0 in column 2.
            BoardTests.Paint(grid.GetCell(2, 1), 0);
            BoardTests.Paint(grid.GetCell(2, 2), 0);
            BoardTests.Paint(grid.GetCell(1, 0), 0);
            BoardTests.Drag(grid.GetCell(1, 0).Item, Vector2.right);
            NoMoreMovesPanel noMoreMoves = MainSceneController.Instance.NoMoreMovesPanel;
            TestGame.RunUntil(() => noMoreMoves.IsShowing);
            TestGame.Run(30);

            // keepPlayingPane leads to the item info panel for extra moves, which are then bought
            // through offStock.
            TestGame.Tap(noMoreMoves, "keepPlayingPane");
            ItemInfoPanel info = GlobalController.Instance.ItemInfoPanel;
            TestGame.RunUntil(() => info.IsShowing);
            TestGame.Run(15);
            TestGame.Tap(info, "offStock");
            Confirm();
            TestGame.RunUntil(() => !InputFlags.BlockedInput && !info.IsShowing);
            TestGame.Run(30);

            // From 0 moves left, the five bought moves are applied at once (0 + 5 = 5), so the
            // owned count stays at 0.
            Assert.Equal(5, GamePlay.Instance.MovesRemaining);
            Assert.Equal(100 - Resources.Load<ParsePurchasableItem>("Items/ExtraMoves").Price, user.Inventory.Gold);
            Assert.Equal(0, user.Inventory.ExtraMoves);
            Assert.False(noMoreMoves.IsShowing);
            // The board remains active after the player keeps playing.
            Assert.True(grid.gameObject.activeInHierarchy);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AMulticolourBombTurnsAColourItemIntoAMulticolour()
        {
            Grid grid = BoardTests.StartLevel(1);
            UserData user = GlobalController.Instance.UserManager.CurrentUser;
            // Level 10 unlocks the booster, and the one owned bomb is spent by onStock, which
            // places it on the board.
            user.CurrentLevel = 10;
            user.Inventory.MultiColourBomb = 1;
            OpenBooster("Booster_MultiColorBomb");
            TestGame.Tap(GlobalController.Instance.ItemInfoPanel, "onStock");
            TestGame.Run(30);

            // Exactly one cell's item has become a multicolour.
            Assert.Single(grid.CellList, c => c.Item.Type == ItemType.Multicolor);
            Assert.Equal(0, user.Inventory.MultiColourBomb);
            Assert.False(InputFlags.BlockedInput);
            TestGame.AssertNoExceptions();
        }
    }
}
