/*
 * Handles the device back key, which Unity reports as Escape. A dismissable top panel is closed as
 * if the player tapped outside it. Otherwise the result depends on the active scene: the title or
 * loading screen quits, a level pauses, and the map returns to the title.
 */
using UnityEngine;

public class AndroidBackButtonHandler : MonoBehaviour
{
	
	private bool initialized = false;
    private GlobalController globalController;
    private PanelManager panelManager;

	/// <summary>
	/// Caches the controllers that Update reads on every key press. Start calls this, so both are
	/// set before the first Update runs.
	/// </summary>
	private void Initialize()
	{
		if (initialized) { return; }
        globalController = Singleton<GlobalController>.Instance;
        panelManager = globalController.PanelManager;
	}
	
	// Use this for initialization
	void Start () 
	{
        Initialize();
	}
	
	private void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Only the topmost panel is checked, so panels underneath stay open until they become
            // the top one.
            Panel topPanel = panelManager.CurrentPanel;
            if (topPanel != null && topPanel.Dismissable)
            {
                // there is a dismissable panel, dismiss it
                topPanel.OnClickedOutsidePanel();
            }
            else
            {
                // no dismissable panel
                // do scene specific back button logic
                SceneType activeScene = globalController.CurrentScene;
                // Scenes not listed here ignore the key.
                switch (activeScene)
                {
                    case SceneType.Intro:
                        // back on the title, exit the game
                        Application.Quit();
                        break;
                    case SceneType.Loading:
                        // can't go back from the loading screen
                        Application.Quit();
                        break;
                    case SceneType.Main:
                        // a level is played, open the paused panel
                        if (topPanel != null && topPanel is IngameObjectivePanel)
                        {
                            MainSceneController mainSceneController = Singleton<MainSceneController>.Instance;
                            mainSceneController.PausePanel.Show(topPanel);
                        }
                        break;
                    case SceneType.MapScreen:
                        // if no panel is open, go back to the title screen
                        Singleton<SoundManager>.Instance.Crossfade(AudioType.MapMusic, AudioType.None, 2f);
                        globalController.LoadIntroScene();
                        break;
                }
            }
        }
	}
}
