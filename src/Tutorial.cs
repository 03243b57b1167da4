/*
 * Drives a tutorial panel in two modes: a paged menu sequence stepped with next and back buttons,
 * and a single page chosen for the current level's main mission or passed in directly. Two flags
 * record how the panel was opened. The show and hide hooks read them to decide whether to run the
 * paged sequence and which scene panel to restore on close. Both modes fill the same labels and
 * sprite, sizing the sprite to the page data's original size.
 */
using UnityEngine;
using System.Collections.Generic;

public class Tutorial : Panel {

	/// <summary>
	/// Page index into menuTutorialSequence; it starts at 1 and every hide path resets it to 1, so
	/// paging skips element 0.
	/// </summary>
	int tutorialPanel = 1;

	[SerializeField] UILabel tutorialDescription;
	Vector2 tutorialDescriptionSize;
	[SerializeField] UILabel tutorialName;
	Vector2 tutorialNameSize;
	[SerializeField] UILabel tutorialButtonLabel;
	public UILabel TutorialButtonLabel {
		get {
			return tutorialButtonLabel;
		}
		set {
			tutorialButtonLabel = value;
		}
	}

	[SerializeField] GameObject	tutorialButtonChain;
	public GameObject TutorialButtonChain {
		get {
			return tutorialButtonChain;
		}
		set {
			tutorialButtonChain = value;
		}
	}

	[SerializeField] GameObject nextButton;
	[SerializeField] GameObject backButton;

	[SerializeField] GameObject inGameTutorialButton;

	[SerializeField] UISprite tutorialSprite;

	[SerializeField] TutorialsPanelType[] menuTutorialSequence;

	/// <summary>
	/// Set when info is opened on "Map Screen" and cleared by HideTutorials; while set,
	/// OnBeforeShow skips the paged sequence.
	/// </summary>
	bool mechanicTutorial = false;

	bool enabledThroughTutorial = false;

	LevelManager levelManager;

	static Dictionary<MissionType, TutorialsPanelType> tutorialByMissiontype; 

	/// <summary>
	/// Every collect colour shares the Collect page; a mission type missing here makes the
	/// dictionary lookup in ShowTutorialInfoInGame throw KeyNotFoundException.
	/// </summary>
	static Tutorial() {
		var missionTutorial = new Dictionary<MissionType, TutorialsPanelType>();
		missionTutorial.Add(MissionType.None, TutorialsPanelType.None);
		missionTutorial.Add(MissionType.Collect, TutorialsPanelType.Collect);
		missionTutorial.Add(MissionType.CollectRed, TutorialsPanelType.Collect);
		missionTutorial.Add(MissionType.CollectYellow, TutorialsPanelType.Collect);
		missionTutorial.Add(MissionType.CollectBlue, TutorialsPanelType.Collect);
		missionTutorial.Add(MissionType.CollectBrown, TutorialsPanelType.Collect);
		missionTutorial.Add(MissionType.CollectGreen, TutorialsPanelType.Collect);
		missionTutorial.Add(MissionType.CollectPurple, TutorialsPanelType.Collect);
		missionTutorial.Add(MissionType.ExpelBird, TutorialsPanelType.BabyBuddy2);
		missionTutorial.Add(MissionType.ExpelLion, TutorialsPanelType.Fang);
		missionTutorial.Add(MissionType.ExpelLotus, TutorialsPanelType.LotusFlower);
		missionTutorial.Add(MissionType.Mud, TutorialsPanelType.Mud);
		missionTutorial.Add(MissionType.Score, TutorialsPanelType.Score);
		missionTutorial.Add(MissionType.Vine, TutorialsPanelType.Vine);
		tutorialByMissiontype = missionTutorial;
	}

	void ActivateButtons() {

		// There are three main chains in the tutorial buttons.

		if(tutorialSprite.enabled == false) {
			tutorialSprite.enabled = true;
		}

		inGameTutorialButton.SetActive(false);

		// Page 1 shows next only, pages 2 through Length-2 show both buttons, and any later page
		// shows back only; with five entries, pages 2 and 3 show both and page 4 shows back only.
		if(tutorialPanel == 1)   		{
			backButton.SetActive(false);
			nextButton.SetActive(true);
		} else if (tutorialPanel > 1 && tutorialPanel < menuTutorialSequence.Length - 1) {
			nextButton.SetActive(true);
			backButton.SetActive(true);
		} else {
			backButton.SetActive(true);
			nextButton.SetActive(false);
		}

	}

	protected override void Awake() {
		base.Awake();
		// Cached so that RefreshLabelSize can restore these dimensions before each page's text is
		// set.
		tutorialNameSize = tutorialName.localSize;
		tutorialDescriptionSize = tutorialDescription.localSize;
	}

	public void HideTutorials() {

		tutorialSprite.enabled = false;
		backButton.SetActive(false);
		nextButton.SetActive(false);

		// When tutorial is closed, we show the appropriate panels again

		switch (Application.loadedLevelName) {

		case "Intro":
			Singleton<IntroSceneController>.Instance.SettingsPanel.Show();
			break;

		case "Main":
			Singleton<GlobalController>.Instance.PanelManager.CurrentPanel = Singleton<MainSceneController>.Instance.IngameObjectivePanel;
			// An in-game open through the tutorial flow also closes the in-game tutorial panel
			// here.
			if (enabledThroughTutorial) {
				enabledThroughTutorial = false;
				Singleton<GamePlay>.Instance.IngameTutorial.DeactivateInGameTutorialPanel();
			}
			break;
		}
		
		tutorialPanel = 1;
		mechanicTutorial = false;

	}

	protected override void Initialize() {
		if (Initialized) {
			return;
		}
		
		base.Initialize();

		levelManager = Singleton<GlobalController>.Instance.LevelManager;

	}

	protected override void OnAfterHide() {
		base.OnAfterHide();
		// OnBeforeHide clears enabledThroughTutorial whenever a GamePlay instance exists, so the
		// else branch is reached only without one.
		if(!enabledThroughTutorial)
			HideTutorials();
		else{
			if(Application.loadedLevelName == "Main")
				Singleton<MainSceneController>.Instance.IngameObjectivePanel.Modal = true;
		}
	}

	protected override void OnBeforeHide() {
		base.OnBeforeHide();
		
		// The null check lets this hook run in scenes that have no GamePlay instance.
		if(Singleton<GamePlay>.Instance != null){

		Singleton<GamePlay>.Instance.IngameTutorial.DeactivateInGameTutorialPanel();
		
		enabledThroughTutorial = false;
		
		}
		
		tutorialPanel = 1;
		
	}

	protected override void OnBeforeShow() {
		base.OnBeforeShow();
		if(!enabledThroughTutorial && !mechanicTutorial)
			ShowTutorials();
	}

	public void SetCollider(bool state){
		SetModalColliderEnabled(state);
	}

	/// <summary>
	/// Relies on ActivateButtons hiding next on the last page and back on page 1 to keep the index
	/// in range.
	/// </summary>
	public void ShowNextTutorial() {
		tutorialPanel++;
		ShowTutorials();
	}

	public void ShowPreviousTutorial() {
		tutorialPanel--;
		ShowTutorials();
	}

	public void ShowTutorialInfo() {
		ShowTutorialInfo(null);
	}

	public void ShowTutorialInfo(Panel parent) {

		// Both flags are set before Show(parent), and OnBeforeShow reads them to skip the menu
		// sequence.
		if(Application.loadedLevelName == "Main")
			enabledThroughTutorial = true;

		if (Application.loadedLevelName == "Map Screen")
			mechanicTutorial = true;

		tutorialSprite.enabled = false;
		backButton.SetActive(false);
		nextButton.SetActive(false);
		inGameTutorialButton.SetActive(true);

		Show(parent);

		ShowTutorialInfoInGame();
	}

	public void ShowTutorialInfoInGame() {
		LevelData level = levelManager.GetLevel(Singleton<GlobalController>.Instance.CurrentLevel);
		// Uses only the first main mission, so the level needs at least one.
		MissionType missionType = level.GetMainMissions()[0].Type;
		tutorialName.text = missionType.GetData().TutorialName;
		tutorialDescription.text = missionType.GetData().TutorialDescription;

		TutorialsPanelType tutorialType = tutorialByMissiontype[missionType];
		TutorialPanelData tutorialPanelData = tutorialType.GetData();

		// A missing page only logs an error; the sprite is still enabled, showing whatever it held
		// before.
		if (tutorialPanelData == null) {
			Debug.LogError("No tutorial data found!");
		}
		else {
			tutorialSprite.spriteName = tutorialPanelData.SpriteName;
			
			tutorialSprite.width = (int)tutorialPanelData.OriginalSpriteSize.x;
			tutorialSprite.height = (int)tutorialPanelData.OriginalSpriteSize.y;
		}

		tutorialSprite.enabled = true;
	}

	/// <summary>
	/// Sets the content without calling Show; the flag keeps OnBeforeShow from replacing this page
	/// with the menu sequence.
	/// </summary>
	public void ShowTutorialPanel(TutorialsPanelType panelType) {
		inGameTutorialButton.SetActive(true);
		enabledThroughTutorial = true;
		
		tutorialSprite.enabled = true;
		
		UpdateTutorialInfo(panelType);

	}

	public void ShowTutorials() {

		ActivateButtons();

		// ActivateButtons runs first so that the visible buttons match this page index.
		UpdateTutorialInfo(menuTutorialSequence[tutorialPanel]);

	}

	void RefreshLabelSize() {
		tutorialName.SetDimensions((int)tutorialNameSize.x, (int)tutorialNameSize.y);
		tutorialDescription.SetDimensions((int)tutorialDescriptionSize.x, (int)tutorialDescriptionSize.y);			
	}

	void UpdateTutorialInfo(TutorialsPanelType panelType) {
		TutorialPanelData tutorialPanelData = panelType.GetData();

		// Starts each page from the label sizes captured in Awake.
		RefreshLabelSize();
		tutorialName.text = Localization.Get(tutorialPanelData.LocalizationHeaderKey);
		tutorialDescription.text = Localization.Get(tutorialPanelData.LocalizationDescriptionKey);
				
		tutorialSprite.spriteName = tutorialPanelData.SpriteName;

		tutorialSprite.width = (int)tutorialPanelData.OriginalSpriteSize.x;
		tutorialSprite.height = (int)tutorialPanelData.OriginalSpriteSize.y;

		tutorialSprite.gameObject.SetActive(true); 
	}
}
