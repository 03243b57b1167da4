/*
 * Keeps the game's managers on one object that DontDestroyOnLoad carries through every scene load,
 * and holds the state that scene flow shares. LoadIntroScene and LoadMapScene set flags that the
 * next scene reads, then start TransitionLoad. TransitionLoad may fade the transition background
 * in, records the previous and current scene, loads the scene, waits a frame, and fades the
 * background out if it is showing. Panel getters go through FromScene, which asks the loaded scene
 * controller for the panel.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Lives from the Loading scene on, across every scene: owns the managers, loads the scenes
/// behind the transition background, and hands out the panels of the scene that is loaded.
/// </summary>
public class GlobalController : Singleton<GlobalController>
{
    /// <summary>
    /// Application.LoadLevel gets these names, and TransitionLoad compares them to set
    /// CurrentScene.
    /// </summary>
    private const string IntroSceneName = "Intro";
    private const string MapSceneName = "Map Screen";

    [SerializeField] private UserManager userManager;
    [SerializeField] private PanelManager panelManager;
    [SerializeField] private LevelManager levelManager;
    [SerializeField] private Fader fader;
    [SerializeField] private AdManager adManager;
    [SerializeField] private AchievementManager achievementManager;
    [SerializeField] private NotificationManager notificationManager;
    [SerializeField] private TransitionBackground transitionBackground;
    [SerializeField] private float heartRefillRate = 1800f;
    [SerializeField] private GameObject defaultMatchParticlePrefab;

    /// <summary>
    /// Kept apart from the prefab so the setter reloads only when the name actually changes.
    /// </summary>
    private string defaultMatchParticleName;
    /// <summary>
    /// True while the background covers the screen. ShowStaticTransition or the fade-in sets it,
    /// and it is cleared just before the fade-out.
    /// </summary>
    private bool transitionShowing;

    #region Properties

    public UserManager UserManager { get { return userManager; } }
    public PanelManager PanelManager { get { return panelManager; } }
    public LevelManager LevelManager { get { return levelManager; } }
    public Fader Fader { get { return fader; } }
    public AdManager AdManager { get { return adManager; } }
    public AchievementManager AchievementManager { get { return achievementManager; } }
    public NotificationManager NotificationManager { get { return notificationManager; } }
    public float HeartRefillRate { get { return heartRefillRate; } }

    public SceneType CurrentScene { get; set; }
    public SceneType PreviousScene { get; private set; }
    public bool LoginFacebook { get; private set; }
    public bool GamePaused { get; set; }
    public bool UnlockedLevel { get; set; }
    public bool ShowGetMoreHeartsPanel { get; set; }
    public int SessionGamesPlayed { get; set; }

    /// <summary>The level being played or about to be, from 1.</summary>
    public int CurrentLevel { get; set; }
    public string CurrentLevelSceneName { get; set; }

    /// <summary>The scripted tutorial of the current level, if it has one.</summary>
    public ScriptedLevel ScriptedLevel
    {
        // Reads from Resources on every access. Level 12, for example, gives "Scripted Levels/12",
        // and the result is null when no asset has that path.
        get { return Resources.Load<ScriptedLevel>("Scripted Levels/" + CurrentLevel); }
    }

    public string DefaultMatchParticleName
    {
        get
        {
            return defaultMatchParticleName;
        }
        set
        {
            if (defaultMatchParticleName != value)
            {
                defaultMatchParticleName = value;
                // Resources.Load returns null when no prefab has that name, so the prefab can be
                // null while the name already holds the new value.
                DefaultMatchParticlePrefab = (GameObject)Resources.Load("Prefabs/Effects/" + DefaultMatchParticleName);
            }
        }
    }

    public GameObject DefaultMatchParticlePrefab
    {
        get { return defaultMatchParticlePrefab; }
        set { defaultMatchParticlePrefab = value; }
    }

    /// <summary>
    /// Each lambda reads the panel from one scene controller, and a null lambda means that scene
    /// lacks the panel. AskForHeartsPanel, for instance, comes only from the map scene.
    /// </summary>
    public GoldPanel GoldPanel { get { return FromScene(m => m.GoldPanel, m => m.GoldPanel, null); } }
    public ItemInfoPanel ItemInfoPanel { get { return FromScene(m => m.ItemInfoPanel, m => m.ItemInfoPanel, null); } }
    public PurchaseConfirmationPanel PurchaseConfirmationPanel { get { return FromScene(m => m.PurchaseConfirmationPanel, m => m.PurchaseConfirmationPanel, null); } }
    public ConnectionFailedPanel ConnectionFailedPanel { get { return FromScene(m => m.ConnectionFailedPanel, m => m.ConnectionFailedPanel, i => i.ConnectionFailedPanel); } }
    public ConnectingFacebookPanel ConnectingPanel { get { return FromScene(m => m.ConnectingFacebookPanel, null, i => i.ConnectingPanel); } }
    public ConnectingStorePanel ConnectingStorePanel { get { return FromScene(m => m.ConnectingStorePanel, m => m.ConnectingStorePanel, null); } }
    public AskForHeartsPanel AskForHeartsPanel { get { return FromScene(m => m.AskForHeartsPanel, null, null); } }
    public LockedBoosterPanel LockedBoosterPanel { get { return FromScene(m => m.LockedBoosterPanel, m => m.LockedBoosterPanel, null); } }

    #endregion

    #region Scene flow

    public void ShowStaticTransition()
    {
        transitionShowing = true;
        transitionBackground.ToggleAssets(true);
        transitionBackground.SetOpacity(1f);
    }

    public void LoadIntroScene(bool loginFacebook = false, bool transition = false)
    {
        LoginFacebook = loginFacebook;
        StartCoroutine(TransitionLoad(IntroSceneName, transition));
    }

    public void LoadMapScene(bool showGetMoreHeartsPanel = false)
    {
        ShowGetMoreHeartsPanel = showGetMoreHeartsPanel;
        StartCoroutine(TransitionLoad(MapSceneName, true));
    }

    /// <summary>
    /// Loads a scene, behind the transition background when asked (or while it already shows).
    /// </summary>
    public IEnumerator TransitionLoad(string sceneName, bool transition)
    {
        // After ShowStaticTransition the screen is already opaque, so the fade-in is skipped even
        // when transition is true.
        if (transition && !transitionShowing)
        {
            transitionShowing = true;
            yield return StartCoroutine(transitionBackground.FadeIn());
        }

        // Must run before CurrentScene is overwritten, or PreviousScene would equal the new scene.
        PreviousScene = CurrentScene;
        // Any name other than the intro or map name, such as a level scene, counts as Main.
        CurrentScene = sceneName == IntroSceneName ? SceneType.Intro : sceneName == MapSceneName ? SceneType.MapScreen : SceneType.Main;
        GamePaused = false;
        Application.LoadLevel(sceneName);
        // Waits one frame after the load call so the new scene is up before the background fades
        // away.
        yield return null;

        // The fade-out depends on the flag, not on the transition argument, so LoadIntroScene
        // without a transition still fades out a static transition.
        if (transitionShowing)
        {
            transitionShowing = false;
            yield return StartCoroutine(transitionBackground.FadeOut());
        }
    }

    #endregion

    /// <summary>
    /// Tries the map, then main, then intro controller, and skips any scene whose lambda is null.
    /// It returns null when no matching controller is loaded.
    /// </summary>
    private T FromScene<T>(Func<MapSceneController, T> map, Func<MainSceneController, T> main, Func<IntroSceneController, T> intro) where T : class
    {
        if (map != null && Singleton<MapSceneController>.Instance != null)
            return map(Singleton<MapSceneController>.Instance);
        if (main != null && Singleton<MainSceneController>.Instance != null)
            return main(Singleton<MainSceneController>.Instance);
        if (intro != null && Singleton<IntroSceneController>.Instance != null)
            return intro(Singleton<IntroSceneController>.Instance);
        return null;
    }

    protected override void Awake()
    {
        base.Awake();
        // Keeps this object and its serialized managers alive when a new scene loads.
        DontDestroyOnLoad(gameObject);

        // With no prefab assigned, setting the property loads "Match Particle" from the effects
        // folder. With one assigned, only the field takes its name, so nothing is reloaded.
        if (defaultMatchParticlePrefab == null)
        {
            DefaultMatchParticleName = "Match Particle";
        }
        else
        {
            defaultMatchParticleName = defaultMatchParticlePrefab.name;
        }
    }
}
