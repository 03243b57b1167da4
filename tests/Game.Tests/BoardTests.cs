using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The board of a level being played: drags, matches, specials.</summary>
    public class BoardTests
    {
        /// <summary>
        /// From the intro through the map's level button and the level intro's Play, until the board takes input.
        /// A level the new player hasn't reached is loaded from the map as the level intro's Play does.
        /// The in-game tutorials are switched off in the settings unless the test is about them.
        /// </summary>
        public static Grid StartLevel(int level, bool tutorials = false)
        {
            TestGame.Tap(IntroTests.StartAtIntro(), "Play");
            typeof(Settings).GetField("launchTutorials", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Settings.Instance, tutorials);
            TestGame.RunUntil(() => Application.loadedLevelName == "Map Screen");
            TestGame.Run(60);
            if (level == 1)
            {
                UICamera.Click(MapSceneController.Instance.Map.Buttons[level - 1].gameObject);
                TestGame.Run(60);
                TestGame.Tap(Object.FindObjectOfType<LevelIntroPanel>(), "OnPressPlay");
            }
            else
            {
                GlobalController.Instance.CurrentLevel = level;
                GlobalController.Instance.StartCoroutine(GlobalController.Instance.TransitionLoad("Main", true));
            }
            TestGame.RunUntil(() => Application.loadedLevelName == "Main");
            // The board's colours and then its refills are the same on every run.
            UnityEngine.Random.InitState(level);
            TestGame.RunUntil(() => (!InputFlags.BlockedInput || tutorials && GamePlay.Instance.IngameTutorial.Activated) && Grid.Instance.CellList.Count > 0, 1800);
            UnityEngine.Random.InitState(level);
            return Grid.Instance;
        }

        /// <summary>
        /// Colours every colour item so that no three of a colour line up and no one-cell slide lines any up
        /// (colour (x + 2y + shift) mod 4); the shift is picked so that the given cell's colour does not pair
        /// with its column neighbours.
        /// </summary>
        internal static void PaintWithoutMatches(Grid grid, Cell keep = null)
        {
            int shift = 0;
            while (keep != null && (Pattern(keep, shift) + 2) % 4 == (int)keep.Item.ContentType.SubType - (int)SubContentType.Blue)
                shift++;
            foreach (Cell cell in grid.CellList)
                if (cell.Item.Type == ItemType.ColorItem)
                    Paint(cell, Pattern(cell, shift));
        }

        private static int Pattern(Cell cell, int shift)
        {
            return (int)(cell.GridPosition.x + 2 * cell.GridPosition.y + shift) % 4;
        }

        internal static void Paint(Cell cell, int color)
        {
            cell.Item.ContentType = new ContentType(MainContentType.Color, SubContentType.Blue + color);
            cell.Item.RefreshSprite();
        }

        /// <summary>
        /// Paints the cell above (or below) the target in the target's colour and the cell beside the one after it,
        /// and slides that one's row by a cell so that the three line up in the target's column
        /// (in its row if inRow, sliding a column down if it can: items drop the way of the swipe).
        /// </summary>
        internal static void LineUp(Grid grid, Cell target, int color = -1, bool inRow = false)
        {
            color = color >= 0 ? color : (int)target.Item.ContentType.SubType - (int)SubContentType.Blue;
            Vector2 along = inRow ? Vector2.right : Vector2.up, across = inRow ? Vector2.up : Vector2.right;
            float at = Vector2.Dot(target.GridPosition, along), size = inRow ? grid.GridSize.x : grid.GridSize.y;
            Vector2 step = at + 2 < size ? along : -along;
            Paint(grid.GetCell(target.GridPosition + step), color);
            List<MatchGroup> groups;
            foreach (int side in inRow ? new[] { 1, -1 } : new[] { -1, 1 })
            {
                Cell beside = grid.GetCell(target.GridPosition + 2 * step + side * across);
                if (beside == null || !beside.Item.Draggable)
                    continue;
                ContentType original = beside.Item.ContentType;
                Paint(beside, color);
                if (!grid.FindMatches(out groups))
                {
                    Drag(beside.Item, -side * across);
                    return;
                }
                beside.Item.ContentType = original;
            }
            Assert.Fail("no slide lines up the target");
        }

        /// <summary>A player's drag of the item by cells along x or y, then the frames until the board takes input again.</summary>
        internal static void Drag(Item item, Vector2 direction, int cells = 1)
        {
            Hold(item, direction, cells);
            UICamera.Release(item.MainSprite.gameObject);
            TestGame.Run(2);
            TestGame.RunUntil(() => !InputFlags.BlockedInput, 1800);
            TestGame.Run(30);
        }

        /// <summary>Presses the item and moves the touch by cells along x or y, stepping frames, without letting go.</summary>
        internal static void Hold(Item item, Vector2 direction, int cells)
        {
            GameObject sprite = item.MainSprite.gameObject;
            UICamera.Press(sprite, new Vector2(360f, 640f));
            float distance = cells * Cell.Width + 12f;
            for (int i = 0; i < 10; i++)
            {
                UICamera.Drag(sprite, direction * (distance / 10f));
                Engine.Step();
            }
        }

        private static int Score
        {
            get { return MissionManager.GetPlayerMission(MissionType.Score).Amount; }
        }

        [Fact]
        public void ALevelLoadsItsCellsItemsAndResidentsWithColoursOfItsPaletteAndNoMatch()
        {
            // Level 5: a 6 by 6 board without its corners, two vines, two collectables, four colours.
            Grid grid = StartLevel(5);

            Assert.Equal(32, grid.CellList.Count);
            Assert.Null(grid.GetCell(0, 0));
            Assert.Equal(2, grid.CellList.Count(c => c.CellResident is Vine));
            Assert.Equal(2, grid.GetCellList(ItemType.Collectable).Count);
            Assert.All(grid.GetCellList(ItemType.ColorItem), c => Assert.InRange(c.Item.ContentType.SubType, SubContentType.Blue, SubContentType.Purple));
            List<MatchGroup> groups;
            Assert.False(grid.FindMatches(out groups));
            TestGame.AssertNoExceptions();

            // A level file with a short row: warned of, its missing cell a hole.
            TextAsset file = new TextAsset("ROWS 2\nCOLS 3\nMAP\n1 1 1\n1 1\n") { name = "99" };
            LevelData level = (LevelData)typeof(LevelManager).GetMethod("LoadLevel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(TextAsset) }, null)
                .Invoke(GlobalController.Instance.LevelManager, new object[] { file });
            Assert.Equal("1", level.Map[1, 0]);
            Assert.Null(level.Map[2, 0]);
            Assert.Contains(Debug.History, e => e.Key == LogType.Warning && e.Value.StartsWith("Bad column data"));
        }

        [Fact]
        public void ThreeInALineAreRemovedScoredRefilledAndCostAMove()
        {
            Grid grid = StartLevel(1);
            PaintWithoutMatches(grid);
            int moves = GamePlay.Instance.MovesRemaining;
            Paint(grid.GetCell(2, 0), 3);

            LineUp(grid, grid.GetCell(2, 0));

            Assert.Equal(moves - 1, GamePlay.Instance.MovesRemaining);
            Assert.True(Score >= 3 * ScoreValues.Match, "score " + Score);
            Assert.True(grid.ComboCount >= 1);
            List<MatchGroup> groups;
            Assert.False(grid.FindMatches(out groups));
            Assert.All(grid.CellList, c => Assert.True(c.Item != null && c.Item.HomeCell == c && c.Item.MainSprite.Sprite.enabled));
            Assert.Contains(EffectManager.Instance.GetComponentsInChildren<PooledParticleSystem>(true), e => e.EffectType == ParticleEffectType.MatchParticle);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ASlideWithoutAMatchGoesBackAndCostsNothing()
        {
            Grid grid = StartLevel(1);
            PaintWithoutMatches(grid);
            int moves = GamePlay.Instance.MovesRemaining;
            Item[] before = grid.CellList.Select(c => c.Item).ToArray();

            Drag(grid.GetCell(1, 2).Item, Vector2.right);

            Assert.Equal(moves, GamePlay.Instance.MovesRemaining);
            Assert.Equal(0, Score);
            Assert.Equal(before, grid.CellList.Select(c => c.Item).ToArray());
            Assert.All(grid.CellList, c => Assert.Equal(c.transform.position, c.Item.transform.position));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void FourInALineLeaveABombThatClearsItsLineWhenMatched()
        {
            Grid grid = StartLevel(1);
            PaintWithoutMatches(grid);
            Paint(grid.GetCell(2, 0), 3);
            Paint(grid.GetCell(2, 3), 3);

            LineUp(grid, grid.GetCell(2, 0));

            Cell bombCell = grid.GetCellList(ItemType.StraightBomb).Single();
            StraightBomb bomb = bombCell.Item.GetBehaviour<StraightBomb>(ItemType.StraightBomb);
            List<Cell> line = bombCell.GetNeighborChain(bomb.Orientation, true);
            Assert.Equal(5, line.Count);
            PaintWithoutMatches(grid, bombCell);
            int score = Score;

            LineUp(grid, bombCell);

            Assert.DoesNotContain(grid.GetCellList(ItemType.StraightBomb), c => c.Item == bomb.Item);
            Assert.True(Score - score >= (3 + 4) * ScoreValues.Match, "score " + (Score - score));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void TheDraggedRowTurnsAsARing()
        {
            Grid grid = StartLevel(1);
            PaintWithoutMatches(grid);
            Item[] row = Enumerable.Range(0, 5).Select(x => grid.GetCell(x, 2).Item).ToArray();
            Item above = grid.GetCell(3, 3).Item;

            Hold(row[1], Vector2.left, 2);
            TestGame.Run(5);

            for (int x = 0; x < 5; x++)
                Assert.Same(grid.GetCell((x + 3) % 5, 2), row[x].CurrentCell);
            Assert.Same(grid.GetCell(3, 3), above.CurrentCell);
            UICamera.Release(row[1].MainSprite.gameObject);
            TestGame.RunUntil(() => !InputFlags.BlockedInput);
        }

        [Fact]
        public void MatchesNeedThreeInALineAndMergeWhereTheyCross()
        {
            Grid grid = StartLevel(1);
            PaintWithoutMatches(grid);
            List<MatchGroup> groups;
            Paint(grid.GetCell(0, 0), 1);
            Assert.False(grid.FindMatches(out groups));

            Paint(grid.GetCell(2, 0), 1);
            Assert.True(grid.FindMatches(out groups));
            Assert.Equal(3, groups.Single().Matches.Count);

            Paint(grid.GetCell(2, 1), 1);
            Paint(grid.GetCell(2, 2), 1);
            Assert.True(grid.FindMatches(out groups));
            Assert.Equal(new[] { "0,0", "1,0", "2,0", "2,1", "2,2" },
                groups.Single().Matches.Select(c => c.GridPosition.x + "," + c.GridPosition.y).OrderBy(p => p));
        }

        [Fact]
        public void AMatchOnMudClearsIt()
        {
            Grid grid = StartLevel(2);
            Cell mud = grid.CellList.First(c => c.CellResident is Mud && c.GridPosition.y < 3);
            PaintWithoutMatches(grid);
            Paint(mud, (Pattern(mud, 0) + 1) % 4);

            LineUp(grid, mud);

            Assert.Null(mud.CellResident);
            Assert.Equal(1, MissionManager.GetPlayerMission(MissionType.Mud).Amount);
            Assert.True(Score >= ScoreValues.Mud);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AMatchedCollectableIsCollected()
        {
            Grid grid = StartLevel(2);
            Cell collectable = grid.GetCellList(ItemType.Collectable).OrderBy(c => c.GridPosition.y).First();
            PaintWithoutMatches(grid);

            LineUp(grid, collectable);

            Assert.Equal(1, MissionManager.GetPlayerMission(MissionType.CollectRed).Amount);
            Assert.True(Score >= ScoreValues.Collectable);
            // The objective panel shows the mission as "x / y".
            Assert.Contains("1 / 2", Object.FindObjectsOfType<SingleObjectiveRepresentation>().Select(r => r.ObjectiveLabel.text));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AMatchedMultiColorTakesEveryItemOfTheColour()
        {
            Grid grid = StartLevel(3);
            Cell multi = grid.GetCellList(ItemType.Multicolor).Single();
            PaintWithoutMatches(grid);
            int sameColour = grid.GetCellList(new ContentType(MainContentType.Color, SubContentType.Purple)).Count;

            LineUp(grid, multi, 3);

            Assert.Empty(grid.GetCellList(ItemType.Multicolor));
            Assert.True(Score >= (sameColour + 1) * ScoreValues.Match, "score " + Score);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ABombsLineThroughAMultiColorMakesBombsOfItsColour()
        {
            Grid grid = StartLevel(3);
            Cell multi = grid.GetCellList(ItemType.Multicolor).Single();
            Cell bombCell = grid.GetCell(1, (int)multi.GridPosition.y);
            PaintWithoutSpecialMatches(grid);
            // A blue bomb across the multicolor's row, made as the end of a level makes them.
            bombCell.Item.Type = ItemType.StraightBomb;
            bombCell.Item.ContentType = new ContentType(MainContentType.Bomb, SubContentType.Blue);
            bombCell.Item.GetBehaviour<StraightBomb>(ItemType.StraightBomb).Orientation = Orientation.Horizontal;
            bombCell.Item.RefreshSprite();
            int sameColour = grid.GetCellList(new ContentType(MainContentType.Color, SubContentType.Blue)).Count;
            int score = Score;

            LineUp(grid, bombCell);

            // The multicolor hit by its line sets off every blue item as a bomb along the move: far more cells than the blue ones.
            Assert.True(Score - score >= (3 + 2 * sameColour) * ScoreValues.Match, "score " + (Score - score));
            Assert.Empty(grid.GetCellList(ItemType.Multicolor));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ALotusSinksAsMatchesClearBelowItAndLeavesOnTheSouthArrows()
        {
            Grid grid = StartLevel(2);
            Item lotus = grid.GetCellList(ItemType.LotusFlower).Single().Item;
            Cell below = grid.GetCell((int)lotus.HomeCell.GridPosition.x, 0);

            for (int y = 4; y >= 0; y--)
            {
                Assert.Equal(0, MissionManager.GetPlayerMission(MissionType.ExpelLotus).Amount);
                PaintWithoutMatches(grid);
                LineUp(grid, below, -1, true);
                if (y > 0)
                    Assert.Same(grid.GetCell(below.GridPosition + y * Vector2.up), lotus.HomeCell);
            }

            Assert.Equal(1, MissionManager.GetPlayerMission(MissionType.ExpelLotus).Amount);
            Assert.True(Score >= ScoreValues.Match * 15 + 5000, "score " + Score);
            Assert.NotEqual(ItemType.LotusFlower, below.Item.Type);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ThreeMatchesBesideAnEggHatchItAndTheBirdLeavesOnTheNorthArrows()
        {
            Grid grid = StartLevel(4);
            // Two birds needed: the first one out queues the next egg.
            GamePlay.CurrentLevelData.MainMissions.Find(m => m.Type == MissionType.ExpelBird).Amount = 2;
            Item egg = Hatch(grid);
            Assert.Equal("Idle_BabyBuddy0", egg.MainSprite.Sprite.spriteName);

            // Its column slides up past it and lines up three above it: the bird rises the way of the swipe onto the North arrows.
            int x = (int)egg.HomeCell.GridPosition.x;
            List<MatchGroup> groups;
            PaintWithoutMatches(grid);
            for (int color = 0; color < 4; color++)
            {
                foreach (int y in new[] { 1, 3, 4 })
                    Paint(grid.GetCell(x, y), color);
                if (!grid.FindMatches(out groups))
                    break;
            }
            Drag(grid.GetCell(x, 1).Item, Vector2.up);

            Assert.Equal(1, MissionManager.GetPlayerMission(MissionType.ExpelBird).Amount);
            Item next = grid.GetCellList(ItemType.BabyBuddy).Single().Item;
            Assert.True(next.Locked);
            Assert.Equal("Egg", next.MainSprite.Sprite.spriteName);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ALionEatsThreeNeighboursOnAMatchAndLeavesOnTheArrowsItIsSwipedOnto()
        {
            Grid grid = StartLevel(3);
            // Two lions needed: the first one out queues the next.
            GamePlay.CurrentLevelData.MainMissions.Find(m => m.Type == MissionType.ExpelLion).Amount = 2;
            Item lion = grid.GetCellList(ItemType.Fang).Single().Item;
            Assert.Equal(new Vector2(2, 3), lion.HomeCell.GridPosition);
            PaintWithoutSpecialMatches(grid);
            Paint(grid.GetCell(0, 3), 4);

            LineUp(grid, grid.GetCell(0, 3));

            // Swiped West: it eats the cells west, north-west and north of it and grows to two by two.
            Assert.Equal(new[] { "1,3", "1,4", "2,3", "2,4" },
                grid.GetCellList(ItemType.Fang).Select(c => c.GridPosition.x + "," + c.GridPosition.y).OrderBy(p => p));
            Assert.Equal("LionFat", lion.MainSprite.Sprite.spriteName);
            Assert.Equal(0, MissionManager.GetPlayerMission(MissionType.ExpelLion).Amount);
            PaintWithoutSpecialMatches(grid);
            Paint(grid.GetCell(0, 3), 4);

            LineUp(grid, grid.GetCell(0, 3));

            Assert.Equal(1, MissionManager.GetPlayerMission(MissionType.ExpelLion).Amount);
            Assert.True(Score >= 6 * ScoreValues.Match + 9000, "score " + Score);
            // One lion comes next, on the item the last one left: a new lion, it grows on its first drop.
            Assert.Equal(4, grid.GetCellList(ItemType.Fang).Count);
            Assert.Equal("LionFat", lion.MainSprite.Sprite.spriteName);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AMatchOnAVineBreaksItAndTheNextVineSpreadsThreeMovesLater()
        {
            Grid grid = StartLevel(5);
            Vine vine = (Vine)grid.GetCell(2, 4).CellResident, next = (Vine)grid.GetCell(4, 1).CellResident;
            Assert.True(vine.Active);
            Assert.False(next.Active);
            Assert.True(InputFlags.IsCellLocked(grid.GetCell(2, 0), Orientation.Vertical));
            PaintWithoutSpecialMatches(grid);
            Paint(vine.CurrentCell, 4);

            LineUp(grid, vine.CurrentCell);

            Assert.False(vine.Active);
            Assert.Empty(InputFlags.LockedInputCells);
            Assert.Equal(1, MissionManager.GetPlayerMission(MissionType.Vine).Amount);
            Assert.True(Score >= 3 * ScoreValues.Match + 3000, "score " + Score);
            // The break starts the count of three moves again.
            for (int move = 1; move <= 3; move++)
            {
                Assert.False(next.Active);
                PaintWithoutSpecialMatches(grid);
                Paint(grid.GetCell(1, 1), 4);
                LineUp(grid, grid.GetCell(1, 1));
            }
            // Then the inactive vines grow, the broken one first.
            Assert.True(next.Active && vine.Active);
            Assert.True(InputFlags.IsCellLocked(grid.GetCell(0, 1), Orientation.Horizontal));
            TestGame.AssertNoExceptions();

            // That game's vines stay with it: only the next game's own vine locks the new board's cells.
            grid = StartLevel(5);
            Assert.True(((Vine)grid.GetCell(2, 4).CellResident).Active);
            Assert.False(((Vine)grid.GetCell(4, 1).CellResident).Active);
            Assert.Equal(6, InputFlags.LockedInputCells.Count);
            Assert.All(InputFlags.LockedInputCells.Keys, c => Assert.Same(grid.GetCell(c.GridPosition), c));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void AQueuedItemDropsInOnTheRefillOfTheMoveItIsDueAfter()
        {
            Grid grid = StartLevel(2);
            int collectables = grid.GetCellList(ItemType.Collectable).Count;
            PaintWithoutSpecialMatches(grid);
            Paint(grid.GetCell(0, 0), 4);
            // A queued bomb given its colour alone ("7:2 0").
            GamePlay.CurrentLevelData.ItemQueue.AddToFront(new QueuedLevelItem("7:2", 0));

            LineUp(grid, grid.GetCell(0, 0));

            // Level 2's QUEUE line "11:6 1": a red collectable after one move.
            Assert.Equal(collectables + 1, grid.GetCellList(ItemType.Collectable).Count);
            Assert.Single(GamePlay.CurrentLevelData.ItemQueue);
            Assert.Contains(grid.GetCellList(ItemType.StraightBomb), c => c.Item.ContentType.SubType == (SubContentType)3);
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void NowAndThenColourItemsIdleAndThoseNearTheLionLookScared()
        {
            Grid grid = StartLevel(3);
            Cell lion = grid.GetCellList(ItemType.Fang).Single();
            TestGame.RunUntil(() => grid.CellList.Any(c => c.Item.CurrentAnimation == AnimationType.Idle) && grid.CellList.Any(c => c.Item.CurrentAnimation == AnimationType.Scared), 1800);
            Assert.All(grid.CellList.Where(c => c.Item.CurrentAnimation == AnimationType.Scared), c => Assert.True(Vector2.Distance(c.GridPosition, lion.GridPosition) < 3));
            TestGame.AssertNoExceptions();
        }

        [Fact]
        public void ASlideOnABoardWithNoMoveLeftRecoloursItAndTheHintShowsAMove()
        {
            Grid grid = StartLevel(1);
            foreach (Cell cell in grid.CellList)
                Paint(cell, (int)(cell.GridPosition.x + cell.GridPosition.y) % 4);
            List<Cell> possible;
            Assert.False(grid.HasPossibleMatches(out possible));
            // A cell emptied in a cascade matches nothing and stops no scan.
            Item taken = grid.GetCell(1, 1).Item;
            grid.GetCell(1, 1).RemoveItem();
            Assert.False(grid.HasPossibleMatches(out possible));
            grid.GetCell(1, 1).Item = taken;

            Drag(grid.GetCell(0, 0).Item, Vector2.right);

            Assert.Equal(20, GamePlay.Instance.MovesRemaining);
            Assert.True(grid.HasPossibleMatches(out possible));
            HintSystem hints = GamePlay.Instance.HintSubsystem;
            TestGame.RunUntil(() => possible.All(c => hints.IsTarget(c.Item)) && possible.Any(c => c.Item.CurrentAnimation == AnimationType.ItemHint), 300);
            TestGame.AssertNoExceptions();
        }

        /// <summary>Three matches beside the level's egg, each cracking it, until it hatches on its crack clip's event.</summary>
        internal static Item Hatch(Grid grid)
        {
            Item egg = grid.GetCellList(ItemType.BabyBuddy).Single().Item;
            Cell beside = grid.GetCell((int)egg.HomeCell.GridPosition.x - 1, 0);
            // A cascade may crack it again.
            for (int i = 0; i < 3 && egg.Locked; i++)
            {
                PaintWithoutMatches(grid);
                Paint(beside, (Pattern(beside, 0) + 2) % 4);
                LineUp(grid, beside);
                if (i == 0)
                    Assert.StartsWith("EggCracked", egg.MainSprite.Sprite.spriteName);
            }
            TestGame.RunUntil(() => !egg.Locked);
            return egg;
        }

        /// <summary>PaintWithoutMatches, then a colour the pattern doesn't use for a colour item of each match that specials still make.</summary>
        private static void PaintWithoutSpecialMatches(Grid grid)
        {
            PaintWithoutMatches(grid);
            List<MatchGroup> groups;
            while (grid.FindMatches(out groups))
                Paint(groups[0].Matches.First(c => c.Item.Type == ItemType.ColorItem), 4);
        }
    }
}
