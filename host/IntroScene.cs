// The "Intro" scene's parts that a scene file would hold: the Intro screen's buttons and labels,
// the settings sliders with their saved preferences, and one flag per language.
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
            spec.Empty.Add("IntroSceneController.introWebPlayer");
        }

        private static Component Find(string typeName)
        {
            Type type = Serialization.FindType(typeName);
            return Engine.LoadingScene.GetRootGameObjects().Select(g => g.GetComponent(type)).First(c => c != null);
        }

        /// <summary>A button under parent whose click calls the target's handler, with a localized label.</summary>
        public static Component Button(Transform parent, string name, MonoBehaviour target, string handler, string key)
        {
            UIButton button = (UIButton)MapScene.Add(name, parent, "UIButton", "BoxCollider");
            button.onClick.Add(new EventDelegate(target, handler));
            Component label = MapScene.Add("Label", button.transform, "UILabel", "Localizer");
            MapScene.Set(label.GetComponent(Serialization.FindType("Localizer")), "key", key);
            return button;
        }

        private static Component Slider(Transform parent, string name, PlayerPreference preference)
        {
            Component slider = MapScene.Add(name, parent, "UISlider");
            ((UIProgressBar)slider).thumb = MapScene.Add("Thumb", slider.transform, "UISprite").transform;
            MapScene.Add("Label", slider.transform, "UILabel");
            MapScene.Add("Toggle", slider.transform, "SliderToggle", "BoxCollider");
            MapScene.Set(slider.gameObject.AddComponent(Serialization.FindType("BinarySlider")), "savedValueName", preference);
            return slider;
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

            Component settings = MapScene.Add("SettingsPanel", controller.transform, "SettingsPanel");
            MapScene.Set(settings, "musicSlider", Slider(settings.transform, "Music", PlayerPreference.MusicVolume));
            MapScene.Set(settings, "soundsSlider", Slider(settings.transform, "Sounds", PlayerPreference.SoundVolume));
            MapScene.Set(controller, "settingsPanel", settings);

            Component language = MapScene.Add("LanguagePanel", controller.transform, "LanguagePanel");
            Component scrollView = MapScene.Add("Scroll View", language.transform, "UIScrollView");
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
            MapScene.Set(controller, "languagePanel", language);
        }
    }
}
