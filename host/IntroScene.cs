// The "Intro" scene's parts that a scene file would hold: the Intro screen's buttons and labels and the credits' text;
// and, for every scene that has them, the settings panel (the pause menu in a level) and the language panel with one flag per language.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static class IntroScene
    {
        public static void Configure(SceneSpec spec)
        {
            spec.Setup[Game.Intro] = Build;
            spec.Setup[Game.Map] += () => Settings("MapSceneController", "settingsPanel", false);
            spec.Setup[Game.Main] += () => Settings("MainSceneController", "pausePanel", true);
            foreach (string scene in new[] { Game.Intro, Game.Map, Game.Main })
                spec.Linked[scene] += LinkMenus;
            spec.Empty.Add("IntroSceneController.introWebPlayer");
        }

        private static Component Find(string typeName)
        {
            Type type = Serialization.FindType(typeName);
            return Engine.LoadingScene.GetRootGameObjects().Select(g => g.GetComponent(type)).First(c => c != null);
        }

        /// <summary>A label under parent showing the key's text.</summary>
        public static Component Label(Transform parent, string name, string key)
        {
            Component label = MapScene.Add(name, parent, "UILabel", "Localizer");
            MapScene.Set(label.GetComponent(Serialization.FindType("Localizer")), "key", key);
            return label;
        }

        /// <summary>A button under parent whose click calls the target's handler, with a localized label.</summary>
        public static Component Button(Transform parent, string name, MonoBehaviour target, string handler, string key)
        {
            UIButton button = (UIButton)MapScene.Add(name, parent, "UIButton", "BoxCollider");
            button.onClick.Add(new EventDelegate(target, handler));
            Label(button.transform, "Label", key);
            return button;
        }

        /// <summary>A panel of type T under the owner, with its content, held by the owner's field.</summary>
        private static T Panel<T>(Component owner, string field) where T : Panel
        {
            T panel = (T)MapScene.Add(typeof(T).Name, owner.transform, typeof(T).Name);
            MapScene.Set(panel, "content", MapScene.Add("Content", panel.transform).gameObject);
            MapScene.Set(owner, field, panel);
            return panel;
        }

        private static Component Slider(Transform parent, string name, PlayerPreference preference, bool booleanPreference = false)
        {
            Component slider = MapScene.Add(name, parent, "UISlider");
            ((UIProgressBar)slider).thumb = MapScene.Add("Thumb", slider.transform, "UISprite").transform;
            MapScene.Add("Label", slider.transform, "UILabel");
            MapScene.Add("Toggle", slider.transform, "SliderToggle", "BoxCollider");
            Component binary = slider.gameObject.AddComponent(Serialization.FindType("BinarySlider"));
            MapScene.Set(binary, "savedValueName", preference);
            MapScene.Set(binary, "booleanPreference", booleanPreference);
            return slider;
        }

        /// <summary>
        /// The settings panel the controller's field holds: its sliders and tutorials button; in a level the pause menu's quit,
        /// else the main menu's and the map's own buttons (each group shown by OnPressMainMenu / OnPressMapScreen) and the language panel.
        /// </summary>
        private static void Settings(string controllerType, string field, bool inGame)
        {
            Component controller = Find(controllerType);
            SettingsPanel settings = Panel<SettingsPanel>(controller, field);
            Transform content = settings.Content.transform;
            MapScene.Set(settings, "musicSlider", Slider(content, "Music", PlayerPreference.MusicVolume));
            MapScene.Set(settings, "soundsSlider", Slider(content, "Sounds", PlayerPreference.SoundVolume));
            MapScene.Set(settings, "tutorialsSlider", Slider(content, "Show Tutorials", PlayerPreference.ShowTutorial, true));
            Button(content, "Tutorials", settings, "OnPressTutorials", "SettingsPanel.Tutorials");
            if (inGame)
            {
                Button(content, "Quit", settings, "OnPressQuit", "SettingsPanel.Quit");
                return;
            }
            Button(content, "Language", settings, "OnPressLanguageButton", "SettingsPanel.Language");
            foreach (var (group, name, handler, key) in new[] { ("onMainMenu", "Follow Us", "OnPressFollowUs", "SettingsPanel.FollowUs"), ("onMapScreen", "Leave Map", "OnPressLeaveMap", "SettingsPanel.LeaveMap") })
            {
                Transform buttons = MapScene.Add(group, content).transform;
                Button(buttons, name, settings, handler, key);
                MapScene.Set(settings, group, buttons.gameObject);
            }

            LanguagePanel language = Panel<LanguagePanel>(controller, "languagePanel");
            Component scrollView = MapScene.Add("Scroll View", language.Content.transform, "UIScrollView");
            MapScene.Set(language, "scrollView", scrollView);
            MapScene.Set(language, "grid", MapScene.Add("Grid", scrollView.transform, "UIGrid"));
            foreach (FlagLanguage flagLanguage in Enum.GetValues(typeof(FlagLanguage)))
            {
                if (flagLanguage == FlagLanguage.None)
                    continue;
                Component toggle = MapScene.Add(flagLanguage.ToString(), scrollView.transform, "UIToggle", "Flag", "UIButton", "BoxCollider");
                ((UIToggle)toggle).group = 1;
                Component flag = toggle.GetComponent(Serialization.FindType("Flag"));
                MapScene.Set(flag, "flagLanguage", flagLanguage);
                toggle.GetComponent<UIButton>().onClick.Add(new EventDelegate((MonoBehaviour)flag, "OnLanguagePressed"));
            }
        }

        /// <summary>The tutorials menu's next and back buttons; the invite panel's accept and select-all.</summary>
        private static void LinkMenus()
        {
            foreach (Tutorial tutorial in Game.All<Tutorial>().ToList())
            {
                Game.Link(tutorial, "ShowNextTutorial", "nextButton");
                Game.Link(tutorial, "ShowPreviousTutorial", "backButton");
            }
            foreach (InviteYourFriendsPanel invite in Game.All<InviteYourFriendsPanel>().ToList())
            {
                Game.Link(invite, "OnAccept", "acceptButton");
                Game.Link(invite, "OnSelectAll", "selectAll");
            }
        }

        private static void Build()
        {
            Component controller = Find("IntroSceneController");
            MainScene.BuildTutorials();
            Component intro = MapScene.Add("Intro Mobile", controller.transform, "Intro");
            intro.gameObject.SetActive(false);
            Transform content = MapScene.Add("Content", intro.transform).transform;
            MapScene.Set(intro, "content", content.gameObject);
            MonoBehaviour screen = (MonoBehaviour)intro;
            Button(content, "Play", screen, "OnPressPlay", "Intro.Play");
            MapScene.Set(intro, "connectButton", Button(content, "Connect", screen, "OnPressConnect", "Intro.Connect"));
            MapScene.Set(intro, "logoutButton", Button(content, "Logout", screen, "OnPressLogout", "Intro.Logout"));
            Button(content, "Credits", screen, "OnPressCredits", "Intro.Credits");
            Button(content, "Settings", screen, "OnPressSettings", "Intro.Settings");
            MapScene.Set(controller, "introMobile", intro);

            Transform credits = Panel<CreditsPanel>(controller, "creditsPanel").Content.transform;
            Label(credits, "Title", "CreditsPanel.Title");
            Label(credits, "Text", "CreditsPanel.Text");
            Settings("IntroSceneController", "settingsPanel", false);
        }
    }
}
