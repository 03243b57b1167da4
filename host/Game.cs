// The start of the game as Unity would run it: the scenes by name, the Loading scene first,
// then frames at a fixed step.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class Game
    {
        public const string Loading = "Loading";
        public const string Intro = "Intro";
        public const string Map = "Map Screen";
        public const string Main = "Main";

        public static SceneSpec Spec { get; } = CreateSpec();

        private static SceneSpec CreateSpec()
        {
            SceneSpec spec = new SceneSpec();
            spec.Scenes[Loading] = new List<SceneObject>
            {
                new SceneObject("GlobalController", "GlobalController", "UserManager", "FacebookWrapper", "ParseWrapper", "LocalDataWrapper",
                    "PanelManager", "LevelManager", "Fader", "AdManager", "AchievementManager", "NotificationManager", "TransitionBackground",
                    "Settings", "SoundManager", "AudioTypeDictionary", "TimeKeeper", "CustomSoomlaStore", "AndroidBackButtonHandler",
                    "GooglePlayWrapper", "HeartbeatMonitor"),
                new SceneObject("Loading", "LoadingSceneController", "LoadingBackground", "MeshRenderer"),
                new SceneObject("Camera", "Camera", "UICamera") { Tag = "MainCamera" },
            };
            spec.Scenes[Intro] = new List<SceneObject>
            {
                new SceneObject("Intro", "IntroSceneController"),
                new SceneObject("Camera", "Camera", "UICamera") { Tag = "MainCamera" },
            };
            spec.Scenes[Map] = new List<SceneObject>
            {
                new SceneObject("Map Screen", "MapSceneController", "MissionManager"),
                new SceneObject("Camera", "Camera", "UICamera") { Tag = "MainCamera" },
            };
            spec.Scenes[Main] = new List<SceneObject>
            {
                new SceneObject("Main", "MainSceneController", "MissionManager", "BoosterManager", "EffectManager"),
                new SceneObject("Camera", "Camera", "UICamera") { Tag = "MainCamera" },
            };

            spec.Counts["LoadingBackground.textures"] = 1;
            spec.Setup[Loading] = BuildLoading;
            spec.Extra["Panel.modalCollider"] = new[] { "UIButton" };
            // A plain Panel field (a popup, the language panel) is a panel of its own.
            spec.OnePerField.Add("Panel");
            foreach (string scene in spec.Scenes.Keys)
                spec.Linked[scene] = LinkPanels;
            MapScene.Configure(spec);
            MainScene.Configure(spec);
            IntroScene.Configure(spec);
            return spec;
        }

        /// <summary>The values the Loading scene's lasting objects hold: the page Follow us opens, the offline warning's text.</summary>
        private static void BuildLoading()
        {
            MapScene.Set(All<FacebookWrapper>().First(), "siteURL", "https://www.facebook.com/example.puzzlegame");
            HeartbeatMonitor monitor = All<HeartbeatMonitor>().First();
            MapScene.Set(monitor, "content", IntroScene.Label(monitor.transform, "Offline Warning", "HeartbeatMonitor.Offline").gameObject);
        }

        /// <summary>Every component of type T in the scene being loaded, active or not.</summary>
        public static IEnumerable<T> All<T>() where T : Component
        {
            return Engine.LoadingScene.GetRootGameObjects().SelectMany(g => g.GetComponentsInChildren<T>(true));
        }

        /// <summary>
        /// A tap on the owner's button calls its handler (the target's, if given), as a scene file links them: the button is the object the
        /// field holds (none when the scene leaves it empty), or, with no field, a new one; a panel's buttons lie under its content.
        /// </summary>
        public static UIButton Link(MonoBehaviour owner, string handler, string field = null, MonoBehaviour target = null)
        {
            object held = field == null ? null : MapScene.Get<object>(owner, field);
            GameObject go = held as GameObject ?? (held as Component)?.gameObject;
            if (go == null && field != null)
                return null;
            Transform content = owner is Panel panel ? panel.Content.transform : owner.transform;
            if (go == null)
                go = MapScene.Add(handler, content).gameObject;
            else if (go.transform.parent == owner.transform)
                go.transform.SetParent(content, false);
            UIButton button = go.GetComponent<UIButton>() ?? go.AddComponent<UIButton>();
            if (go.GetComponent<Collider>() == null)
                go.AddComponent<BoxCollider>();
            button.onClick.Add(new EventDelegate(target ?? owner, handler));
            return button;
        }

        /// <summary>Each panel's modal collider taps outside it; its close button closes it (cancelling where it can); a reward pane, in its panel's content, earns its prize.</summary>
        private static void LinkPanels()
        {
            foreach (Panel panel in All<Panel>().ToList())
            {
                // The modal collider lies beside the panel, out of the buttons that pop in with it.
                MapScene.Get<Collider>(panel, "modalCollider")?.transform.SetParent(panel.transform.parent, false);
                Link(panel, "OnClickedOutsidePanel", "modalCollider");
                string close = new[] { "OnPressClose", "OnPressCancel" }.FirstOrDefault(h => panel.GetType().GetMethod(h) != null) ?? "Hide";
                Link(panel, close, "closeButton");
            }
            foreach (RewardPane pane in All<RewardPane>().ToList())
            {
                if (pane.transform.parent.GetComponent<Panel>() is Panel owner)
                    pane.transform.SetParent(owner.Content.transform, false);
                Link(pane, "OnPressEarn", "earnButton");
            }
        }

        /// <summary>Hands the scenes to the engine stand-in and loads the Loading scene.</summary>
        public static void Start()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(GlobalController).TypeHandle);
            Engine.SceneNames.Clear();
            Engine.SceneNames.AddRange(new[] { Loading, Intro, Map, Main });
            Engine.SceneBuilder = name => new SceneBuilder(Spec).Build(name);
            Engine.LoadScene(Loading);
        }

        /// <summary>Steps frames until the limit, or until the game quits.</summary>
        public static void Run(int frames)
        {
            for (int i = 0; i < frames && !Application.QuitRequested; i++)
                Engine.Step();
        }
    }

    public static class Program
    {
        private static void Print(Transform t, int depth)
        {
            bool ownScript = t.GetComponents<Component>().Any(c => c.GetType().Assembly != typeof(Engine).Assembly);
            if (!t.gameObject.activeInHierarchy || depth > 2 || depth > 1 && !ownScript)
                return;
            Console.WriteLine(new string(' ', depth * 2) + t.name);
            foreach (Transform child in t)
                Print(child, depth + 1);
        }

        public static int Main(string[] args)
        {
            int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
            Game.Start();
            Game.Run(frames);
            // The player leaves the game.
            Engine.Pause(true);
            PlayerPrefs.Save();
            Console.WriteLine("Stopped after " + Engine.FrameCount + " frames in scene \"" + Application.loadedLevelName + "\". Its active objects:");
            foreach (GameObject root in Engine.ActiveScene.GetRootGameObjects())
                Print(root.transform, 1);
            return 0;
        }
    }
}
