// The "Main" scene's parts that a scene file would hold and the generic filling can't make:
// the board (the grid at UI scale and its prefabs), and the HUD parts that need components side by side.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class MainScene
    {
        public static void Configure(SceneSpec spec)
        {
            spec.Setup[Game.Main] = Build;
            spec.Setup[Game.Main] += BuildBoosters;
            spec.Linked[Game.Main] += LinkButtons;
            spec.Counts["BoosterPanelItem.items"] = 2;
            spec.Extra["WindMill.prizeParticlePrefab"] = new[] { "ParticleSystem" };
            spec.Extra["GamePlay.movesBarMobile"] = new[] { "UIProgressBar", "Animation" };
            spec.Extra["GamePlay.movesBarWeb"] = new[] { "UIProgressBar", "Animation" };
            spec.Assets["NoMoreMovesPanel.movesItem"] = "Items/ExtraMoves";
            spec.Assets["IngameBottomPanel.movesItem"] = "Items/ExtraMoves";
            spec.Counts["LevelCompletePanel.stars"] = 3;
            spec.Counts["CompositeObjectiveRepresentation.representations"] = 3;
            // The main and the bonus objective each show their missions on their own representations.
            spec.Own.Add("IngameObjective.singleObjective");
            spec.Own.Add("IngameObjective.doubleObjective");
            spec.Assets["GlobalController.defaultMatchParticlePrefab"] = "Prefabs/Effects/MatchParticle";
            // The in-game tutorial's panel is the tutorials panel it fills; its hand is an animated sprite.
            spec.Types["TutorialInGame.tutorialPanel"] = "Tutorial";
            spec.Extra["TutorialInGame.hand"] = new[] { "UISprite", "Animation", "UISpriteAnimator" };
            spec.Empty.Add("UISpriteAnimator.item");
            // The HUD's score label and booster button pulse after a windmill prize.
            spec.Extra["GamePlay.scoreLabelMobile"] = new[] { "Animation" };
            spec.Extra["IngameObjectivePanel.boosterButton"] = new[] { "UISprite", "Animation" };
            // No close button: the HUD (the back key pauses it) and the panels the player must answer, a won level and no more moves.
            foreach (string panel in new[] { "IngameObjectivePanel", "LevelCompletePanel", "NoMoreMovesPanel" })
                spec.Empty.Add(panel + ".closeButton");
            // The moves bar's own character, its add-moves button and its animated header.
            spec.Own.Add("MovesBar.movesCharacter");
            spec.Extra["MovesBar.addMovesButton"] = new[] { "UISprite" };
            spec.Extra["MovesBar.movesHeaderLabel"] = new[] { "Animation" };
        }

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        /// <summary>One drawn copy of an item: its sprite on the copy's own object, a background and a border.</summary>
        private static ItemDuplicate Duplicate(GameObject parent, string name)
        {
            ItemDuplicate duplicate = Child<ItemDuplicate>(parent, name);
            MapScene.Set(duplicate, "sprite", duplicate.gameObject.AddComponent<UISprite>());
            MapScene.Set(duplicate, "background", Child<UISprite>(duplicate.gameObject, "Background"));
            MapScene.Set(duplicate, "backgroundBorder", Child<UISprite>(duplicate.gameObject, "Border"));
            return duplicate;
        }

        /// <summary>The score bar with its three stars, and the objective popup's label.</summary>
        private static void BuildHud(GamePlay gamePlay)
        {
            UIProgressBar scoreBar = new GameObject("Score Bar").AddComponent<UIProgressBar>();
            scoreBar.gameObject.AddComponent<UIWidget>();
            StarBar starBar = Child<StarBar>(scoreBar.gameObject, "Star Bar");
            MapScene.Set(starBar, "scoreBar", scoreBar);
            MapScene.Set(starBar, "header", Child<UILabel>(scoreBar.gameObject, "Header"));
            MapScene.Set(starBar, "score", Child<UILabel>(scoreBar.gameObject, "Score"));
            MapScene.Set(starBar, "background", Child<UISprite>(scoreBar.gameObject, "Background"));
            for (int i = 0; i < 3; i++)
                Child<Star>(starBar.gameObject, "Star " + (i + 1));
            MapScene.Set(gamePlay, "scoreBarMobile", scoreBar);
            MapScene.Set(gamePlay, "starBarMobile", starBar);
            MapScene.Set(gamePlay, "starBarWeb", starBar);

            // The reward words: "Awesome" when the objective is reached, the others for combos of their count.
            RewardWordPanel words = new GameObject("Reward Word Panel").AddComponent<RewardWordPanel>();
            // A word pops over the board and goes by itself, leaving the objective panel up.
            MapScene.Set(words, "popup", true);
            MapScene.Set(words, "modal", false);
            MapScene.Set(words, "fade", false);
            // It pops in by its clip, on the panel's real-time clock.
            PanelTransitionEffect popIn = new PanelTransitionEffect();
            MapScene.Set(popIn, "animationClip", Resources.Load<AnimationClip>("Animations/Clips/WordPopIn"));
            MapScene.Set(words, "showTransitionEffect", popIn);
            RewardWordIdentifier[] identifiers = { RewardWordIdentifier.Awesome, RewardWordIdentifier.Amazing, RewardWordIdentifier.Colourful, RewardWordIdentifier.Outstanding };
            for (int i = 0; i < identifiers.Length; i++)
            {
                RewardWord word = Child<RewardWord>(words.gameObject, identifiers[i].ToString());
                Child<UISprite>(word.gameObject, "Letters");
                MapScene.Set(word, "identifier", identifiers[i]);
                MapScene.Set(word, "comboCount", i == 0 ? 0 : i + 1);
            }

            Panel objectivesPopup = new GameObject("Objectives Popup").AddComponent<Panel>();
            Child<UILabel>(objectivesPopup.gameObject, "Objective");
            MapScene.Set(gamePlay, "objectivesPopupMobile", objectivesPopup);
        }

        private static ParsePurchasableItem[] Items(params string[] names)
        {
            return names.Select(n => Resources.Load<ParsePurchasableItem>("Items/" + n)).ToArray();
        }

        /// <summary>The tutorials menu: the TutorialPanelData assets by type, paged in their sequence order after the unused first slot.</summary>
        public static void BuildTutorials()
        {
            TutorialPanelData[] tutorials = Resources.LoadAll<TutorialPanelData>("Tutorials").OrderBy(t => t.SequenceIndex).ToArray();
            MapScene.Set(new GameObject("TutorialPanelTypeDictionary").AddComponent<TutorialPanelTypeDictionary>(), "entries", tutorials.Select(t => new TutorialPanelTypeDictionaryEntry(t.Type, t)).ToList());
            MapScene.Set(new GameObject("Tutorial").AddComponent<Tutorial>(), "menuTutorialSequence", new[] { TutorialsPanelType.None }.Concat(tutorials.Select(t => t.Type)).ToArray());
        }

        private static void Build()
        {
            GameObject gamePlay = new GameObject("GamePlay");
            gamePlay.AddComponent<GamePlay>();
            gamePlay.AddComponent<RuleBook>();
            BuildHud(gamePlay.GetComponent<GamePlay>());
            // The bottom bar and a timed level's clock stay up beside the objective panel and the pause menu: neither modal nor fading.
            foreach (Panel hudPart in new Panel[] { new GameObject("IngameBottomPanel").AddComponent<IngameBottomPanel>(), new GameObject("Clock").AddComponent<Clock>() })
            {
                MapScene.Set(hudPart, "modal", false);
                MapScene.Set(hudPart, "fade", false);
            }
            // Out of moves, the panel lists the level's objectives: up to two, or three.
            NoMoreMovesPanel noMoreMoves = new GameObject("NoMoreMovesPanel").AddComponent<NoMoreMovesPanel>();
            foreach (var (list, count) in new[] { ("twoObjectives", 2), ("threeObjectives", 3) })
            {
                Transform objectives = MapScene.Add(list, noMoreMoves.transform).transform;
                for (int i = 0; i < count; i++)
                    Child<NoMoreMovesObjective>(objectives.gameObject, "Objective " + (i + 1));
                MapScene.Set(noMoreMoves, list, objectives);
            }
            BuildTutorials();
            MapScene.Set(gamePlay.GetComponent<GamePlay>(), "unlockableBoosters", Items("PaperKite", "MultiColorBomb"));
            // Now and then one to three colour items idle (or look scared beside a lion).
            IdleAnimationSystem.SubsystemSettings idle = new IdleAnimationSystem.SubsystemSettings();
            MapScene.Set(idle, "itemType", ItemType.ColorItem);
            MapScene.Set(idle, "minInterval", 3f);
            MapScene.Set(idle, "maxInterval", 6f);
            MapScene.Set(idle, "minItems", 1f);
            MapScene.Set(idle, "maxItems", 3f);
            MapScene.Set(gamePlay.GetComponent<GamePlay>(), "idleAnimationSubsystems", new List<IdleAnimationSystem> { new IdleAnimationSystem { Settings = idle } });

            // The board sits at the UI root's scale: one UI pixel is 2/Screen.height world units (orthographic size 1).
            GameObject board = new GameObject("Grid");
            board.transform.localScale = Vector3.one * (2f / Screen.height);
            Grid grid = board.AddComponent<Grid>();

            GameObject cellTemplate = Engine.CreateAsset("Cell");
            Cell cell = cellTemplate.AddComponent<Cell>();
            MapScene.Set(cell, "cellSprite", Child<UISprite>(cellTemplate, "Sprite"));
            GameObject scoreTemplate = Engine.CreateAsset("MatchScoreText");
            MatchScoreText score = scoreTemplate.AddComponent<MatchScoreText>();
            UILabel label = Child<UILabel>(scoreTemplate, "Label");
            label.gameObject.AddComponent<Animation>();
            MapScene.Set(score, "label", label);
            MapScene.Set(cell, "scorePrefab", score);
            MapScene.Set(grid, "cellPrefab", cell);

            GameObject itemTemplate = Engine.CreateAsset("Item");
            Item item = itemTemplate.AddComponent<Item>();
            foreach (string behaviour in new[] { "ColorItem", "StraightBomb", "MultiColor", "Collectable", "LotusFlower", "BabyBuddy", "Fang", "PaperKite" })
                itemTemplate.AddComponent(Serialization.FindType(behaviour));
            MapScene.Set(item, "matchFX", Child<ParticleSystem>(itemTemplate, "MatchFX").gameObject);
            MapScene.Set(item, "secondaryFX", Child<ParticleSystem>(itemTemplate, "SecondaryFX").gameObject);
            ItemDuplicate main = Duplicate(itemTemplate, "Main");
            MapScene.Set(item, "mainSprite", main);
            // The shown copy plays the content types' clips: its Animation holds them all, as the prefab's would.
            UISpriteAnimator animator = main.gameObject.AddComponent<UISpriteAnimator>();
            MapScene.Set(animator, "item", item);
            MapScene.Set(main, "animator", animator);
            Animation animation = main.gameObject.AddComponent<Animation>();
            foreach (ContentTypeAnimation clip in Resources.LoadAll<ContentTypeAnimation>("Animations"))
                animation.AddClip(clip.Animation, clip.Animation.name);
            MapScene.Set(item, "duplicate", Duplicate(itemTemplate, "Duplicate"));
            UIWidget overClip = Child<UIWidget>(itemTemplate, "OverClip");
            MapScene.Set(item, "overClippingPanel", overClip.gameObject.AddComponent<UIPanel>());
            MapScene.Set(item, "overClipDuplicate", Duplicate(overClip.gameObject, "OverClipDuplicate"));
            MapScene.Set(item, "clipping", new GameObject("Clipping"));
            MapScene.Set(grid, "itemPrefab", item);

            GameObject mudTemplate = Engine.CreateAsset("Mud");
            MapScene.Set(mudTemplate.AddComponent<Mud>(), "sprite", mudTemplate.AddComponent<UISprite>());
            MapScene.Set(grid, "mudPrefab", mudTemplate.GetComponent<Mud>());
            MapScene.Set(grid, "vinePrefab", Engine.CreateAsset("Vine").AddComponent<Vine>());
            MapScene.Set(grid, "arrowPrefab", Engine.CreateAsset("Arrow").AddComponent<DecorationArrow>());
            MapScene.Set(grid, "nestPrefab", Engine.CreateAsset("Nest").AddComponent<Nest>());
        }

        /// <summary>The level's booster panel with its three boosters, and the bonus windmill under its root with its stops and blade colours.</summary>
        private static void BuildBoosters()
        {
            BoosterPanel boosterPanel = new GameObject("BoosterPanel").AddComponent<BoosterPanel>();
            MapScene.Set(boosterPanel, "purchasableItems", Items("ExtraMoves", "PaperKite", "MultiColorBomb"));
            WindMill windMill = Child<WindMill>(new GameObject("MiniGame Root"), "WindMill");
            MapScene.Set(windMill, "rotations", new[] { 60f, 120f, 180f, 240f, 300f, 360f });
            MapScene.Set(windMill, "colors", new[] { Color.red, Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta, Color.red });
        }

        /// <summary>The level's buttons: the HUD's, the windmill's, and those of the panels that end a level.</summary>
        private static void LinkButtons()
        {
            MainSceneController scene = Game.All<MainSceneController>().Single();
            IngameObjectivePanel hud = scene.IngameObjectivePanel;
            // A tap beside the HUD or the back key doesn't close it.
            MapScene.Set(hud, "closeOnOutsideClick", false);
            Game.Link(hud, "OnPressPause");
            Game.Link(hud, "OnPressBooster", "boosterButton");
            Game.Link(scene.Gameplay.MovesBar, "OnClickAddMoves", "addMovesButton", hud);
            Game.Link(scene.Gameplay.Minigames.Windmill, "TapToStop", "tapButtonCollider");
            Game.Link(scene.LevelCompletePanel, "OnPressNext");
            Game.Link(scene.LevelCompletePanel, "OnPressRetry");
            // A failed level offers a retry while hearts are left, else the way back to the map's hearts.
            Game.Link(scene.LevelFailedPanel, "OnPressRetry", "withHearts");
            Game.Link(scene.LevelFailedPanel, "OnPressReturnToMap", "withoutHearts");
            Game.Link(scene.NoMoreMovesPanel, "OnPressKeepPlaying", "keepPlayingPane");
            Game.Link(scene.NoMoreMovesPanel, "OnPressEndGame");
            // The in-game tutorial's panel button moves its plays on; the tutorial, its balloon and its animal lie over the HUD.
            TutorialInGame tutorial = scene.Gameplay.IngameTutorial;
            Game.Link(tutorial.TutorialPanels, "ProcessTutorialPanelButtonAction", "inGameTutorialButton", tutorial);
            foreach (Panel overlay in new[] { tutorial, MapScene.Get<Panel>(tutorial, "balloon"), MapScene.Get<Panel>(tutorial, "animalPopup") })
                MapScene.Set(overlay, "modal", false);
        }
    }
}
