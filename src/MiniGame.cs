/*
 * Base behaviour for the bonus minigame. Launch blocks input, locks and hides the objective panel,
 * pauses music, and shows the bonus popup with a fade, particles and fireworks; Stop undoes these
 * steps. References to scene panels, managers and the grid are fetched by Initialize on the first
 * Launch and fetched again after each Stop. Subclasses can override Awake, Initialize and Launch,
 * and can use GetPrize and SavePlayedMinigame.
 */
using System;
using System.Collections;
using UnityEngine;

public class MiniGame : MonoBehaviour
{
    [SerializeField]
    private WindMill windmill;

    public WindMill Windmill
    {
        get { return windmill; }
    }

    [SerializeField]
    private UISprite prizeSprite;

    [SerializeField]
    private GameObject fireworksFX;

    [SerializeField]
    private GameObject particlePrefab;

    public UISprite PrizeSprite
    {
        get { return prizeSprite; }
        set { prizeSprite = value; }
    }

    protected Panel BonusPopup { get; private set; }

    private Grid grid;

    private LevelManager levelManager;

    [SerializeField]
    private Transform minigameRoot;

    protected IngameObjectivePanel IngameObjectivesPanel;

    protected PanelManager PanelManager { get; private set; }

    private UserManager userManager { get; set; }

    protected Transform MinigameRoot
    {
        get { return minigameRoot; }
    }

    public bool Initialized { get; protected set; }

    protected virtual void Awake()
    {
    }

    /// <summary>
    /// Returns null for None without a lookup; other types come from LevelManager's prize table.
    /// </summary>
    protected MiniGamePrize GetPrize(MiniGamePrizeType prizeType)
    {
        if (prizeType == MiniGamePrizeType.None)
        {
            return null;
        }
        return levelManager.GetPrize(prizeType);
    }

    protected virtual void Initialize()
    {
        MainSceneController sceneController = MainSceneController.Instance;
        BonusPopup = sceneController.BonusPopup;
        IngameObjectivesPanel = sceneController.IngameObjectivePanel;

        GlobalController globalController = GlobalController.Instance;
        levelManager = globalController.LevelManager;
        PanelManager = globalController.PanelManager;
        userManager = globalController.UserManager;
        grid = Grid.Instance;

        Initialized = true;
    }

    public virtual Boolean Launch()
    {
        if (!Initialized)
        {
            Initialize();
        }
        InputFlags.BlockedInput = true;
        IngameObjectivesPanel.SetLockedInterface(true, true);
        SoundManager.Instance.PauseAll(AudioSourcePoolType.Music);
        StartCoroutine(SetUI());
        return true;
    }

    /// <summary>
    /// Once this flag is set, LevelData.GetBonusMission returns null for this level.
    /// </summary>
    protected void SavePlayedMinigame()
    {
        UserLevelData data = userManager.CurrentUser.GetLevelData(GamePlay.CurrentLevelData.LevelNumber);
        data.PlayedMinigame = true;
    }

    private IEnumerator SetUI()
    {
        grid.SetVisibleClipping(false);
        PanelManager.FadeIn(0.82f);
        GamePlay.Instance.ScreenFaded = true;
        // Particle effect parented under the popup's first child and destroyed four seconds later.
        GameObject fx = NGUITools.AddChild(BonusPopup.transform.GetChild(0).gameObject, particlePrefab);
        SoundManager.Instance.Play(AudioType.MinigameShow);
        IngameObjectivesPanel.Hide();
        BonusPopup.Show();
        fireworksFX.SetActive(true);
        yield return new WaitForSeconds(4f);
        Destroy(fx);
    }

    public void Stop()
    {
        grid.SetVisibleClipping(true);
        fireworksFX.SetActive(false);
        // Shows the objective panel only when it is not already the current panel.
        if (GlobalController.Instance.PanelManager.CurrentPanel != IngameObjectivesPanel)
        {
            IngameObjectivesPanel.Show();
        }
        InputFlags.BlockedInput = false;
        SoundManager.Instance.Resume(AudioType.GameMusic);
        // Clears Initialized so that the next Launch fetches the references again.
        Initialized = false;
    }
}
