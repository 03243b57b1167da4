/*
 * Drives the settings panel across the intro, map and main scenes. Initialize takes references
 * from whichever scene controller singletons exist, so each button works only in scenes that
 * supply its target. Sliders set music and effect volumes through the SoundManager, and the other
 * buttons open the language or tutorial panels, leave the map, or fail the current level.
 */
using UnityEngine;

public class SettingsPanel : Panel
{
	[SerializeField]
	private UISlider musicSlider;

	[SerializeField]
	private UISlider soundsSlider;

	[SerializeField]
	private UISlider tutorialsSlider;

	[SerializeField]
	private GameObject onMainMenu;

	[SerializeField]
	private GameObject onMapScreen;

	private GamePlay gameplay;

	private Panel languagePanel;

	private UserManager userManager;

	/// <summary>
	/// Once set, this flag stays set for the life of this panel, so repeated presses cannot start a
	/// second scene load.
	/// </summary>
	private bool changingScene;

	protected override void Initialize()
	{
		if (base.Initialized)
		{
			return;
		}
		base.Initialize();
		// Gameplay exists only when a MainSceneController is present. The language panel comes
		// from the map scene, or from the intro scene when there is no map controller.
		if (Singleton<MainSceneController>.Instance != null)
		{
			this.gameplay = Singleton<MainSceneController>.Instance.Gameplay;
		}
		if (Singleton<MapSceneController>.Instance != null)
		{
			this.languagePanel = Singleton<MapSceneController>.Instance.LanguagePanel;
		}
		else if (Singleton<IntroSceneController>.Instance != null)
		{
			this.languagePanel = Singleton<IntroSceneController>.Instance.LanguagePanel;
		}
		GlobalController globalController = Singleton<GlobalController>.Instance;
		this.userManager = globalController.UserManager;
	}

	protected override void OnBeforeHide()
	{
		base.OnBeforeHide();
		Singleton<SoundManager>.Instance.Play(AudioType.PanelClose);
	}

	protected override void OnBeforeShow()
	{
		base.OnBeforeShow();
		Singleton<SoundManager>.Instance.Play(AudioType.PanelOpen);
	}

	public void OnPressLanguageButton()
	{
		this.languagePanel.Show(this);
	}

	public void OnPressLeaveMap()
	{
		if (this.changingScene)
		{
			return;
		}
		this.changingScene = true;
		Singleton<SoundManager>.Instance.Crossfade(AudioType.MapMusic, AudioType.None, 2f);
		Singleton<GlobalController>.Instance.LoadIntroScene(false, true);
	}

	/// <summary>
	/// Does nothing when no main scene controller supplied a gameplay reference.
	/// </summary>
	public void OnPressQuit()
	{
		if (this.gameplay != null)
		{
			this.gameplay.FailLevel();
		}
	}

	/// <summary>
	/// Switches the panel to its main-menu content and then shows it. OnPressMapScreen swaps the
	/// content without showing the panel.
	/// </summary>
	public void OnPressMainMenu()
	{
		this.onMapScreen.SetActive(false);
		this.onMainMenu.SetActive(true);
		this.Show();
	}

	public void OnPressMapScreen()
	{
		this.onMapScreen.SetActive(true);
		this.onMainMenu.SetActive(false);
	}

	public void OnPressFollowUs()
	{
		this.userManager.FacebookWrapper.OpenWebsite();
	}

	/// <summary>
	/// Chooses the tutorial panel by scene name. Any scene other than these three leaves the button
	/// without effect.
	/// </summary>
	public void OnPressTutorials()
	{
		switch (Application.loadedLevelName)
		{
			case "Intro":
				Singleton<IntroSceneController>.Instance.TutorialPanel.Show(this);
				break;
			case "Map Screen":
				Singleton<MapSceneController>.Instance.TutorialPanel.Show(this);
				break;
			case "Main":
				Singleton<GamePlay>.Instance.IngameTutorial.TutorialPanels.Show(this);
				break;
		}
	}

	private void Start()
	{
		// Handlers read UIProgressBar.current, which NGUI sets to the slider raising onChange, so
		// each handler receives its own slider's value.
		EventDelegate.Add(this.musicSlider.onChange, this.SetBGMVolume);
		EventDelegate.Add(this.soundsSlider.onChange, this.SetSFXVolume);
		this.Initialize();
	}

	private void SetBGMVolume()
	{
		Singleton<SoundManager>.Instance.SetVolume(AudioSourcePoolType.Music, UIProgressBar.current.value);
	}

	private void SetSFXVolume()
	{
		Singleton<SoundManager>.Instance.SetVolume(AudioSourcePoolType.SoundEffect, UIProgressBar.current.value);
	}
}
