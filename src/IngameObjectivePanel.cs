/*
 * In-game panel that holds the primary and secondary objective widgets and works with the moves
 * bar, star bar and bottom panel, which it fetches from scene singletons during Initialize. Its
 * show and hide hooks keep the bottom panel and moves bar in step with it. Color, lock and
 * objective updates are fanned out to the parts it holds. Its button handlers open the item info,
 * pause and booster panels with this panel as parent.
 */
using UnityEngine;

public class IngameObjectivePanel : Panel
{
    [SerializeField] private IngameObjective primaryObjectiveWidget;
    public IngameObjective PrimaryObjectiveWidget
    {
        get { return primaryObjectiveWidget; }
        set { primaryObjectiveWidget = value;  }
    }

    [SerializeField] private IngameObjective secondaryObjectiveWidget;
    public IngameObjective SecondaryObjectiveWidget
    {
        get { return secondaryObjectiveWidget;  }
        set { secondaryObjectiveWidget = value; }
    }

    private MovesBar movesBar;
    private StarBar starBar;
    [SerializeField] private UISprite playAreaSprite;

    public UISprite PlayAreaSprite
    {
        get { return playAreaSprite;}
    }

    [SerializeField] private UISprite background;
    [SerializeField] private UIButton boosterButton;

    public UIButton BoosterButton
    {
        get { return boosterButton; }
    }

    private IngameBottomPanel bottomPanel;
    private ItemInfoPanel itemInfoPanel;

    /// <summary>
    /// The size is the distance between two opposite world corners of the background sprite. The
    /// sprite is updated first so the corners reflect the latest layout, and Abs keeps both
    /// components positive.
    /// </summary>
    public override Vector2 GetSize(bool resize = false)
    {
        if (resize)
        {
            Resize();
        }

        background.Update();

        Vector3 size = background.worldCorners[2] - background.worldCorners[0];

        return new Vector2(Mathf.Abs(size.x), Mathf.Abs(size.y));
    }

    /// <summary>
    /// Runs only once. The later hooks and SetColor depend on the moves bar, star bar and bottom
    /// panel fetched here.
    /// </summary>
    protected override void Initialize()
    {
        if (Initialized)
        {
            return;
        }
        base.Initialize();

        movesBar = Singleton<GamePlay>.Instance.MovesBar;
        starBar = Singleton<GamePlay>.Instance.StarBar;

        MainSceneController controller = Singleton<MainSceneController>.Instance;
        bottomPanel = controller.BottomPanel;
        itemInfoPanel = controller.ItemInfoPanel;
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        Resize();
    }

    protected override void OnAfterShow()
    {
        base.OnAfterShow();

        // Marks the panel modal but switches its modal collider off; SetCollider can turn the
        // collider back on later.
        Modal = true;
        SetModalColliderEnabled(false);
        
        movesBar.OnAfterShow();
    }

    protected override void OnBeforeHide()
    {
        base.OnBeforeHide();

        movesBar.OnBeforeHide();

        if (bottomPanel != null) { bottomPanel.Hide(); }
    }

    protected override void OnBeforeShow()
    {
        base.OnBeforeShow();

        if (bottomPanel != null) { bottomPanel.Show(); }
    }

    public void OnClickAddMoves()
    {
        // The moves item comes from the bottom panel, so nothing opens when no bottom panel was
        // found.
        if (bottomPanel == null) { return; }

        itemInfoPanel.SetItem(bottomPanel.MovesItem, true);
        itemInfoPanel.Show(this);
    }

    public void OnPressPause()
    {
        Singleton<MainSceneController>.Instance.PausePanel.Show(this);
    }

    /// <summary>
    /// Both objective widgets must be assigned. Each widget also needs its missions set first,
    /// because its current representation is chosen from them.
    /// </summary>
    public void SetColor(Color color)
    {
        background.color = color;
        PrimaryObjectiveWidget.SetColor(color);
        SecondaryObjectiveWidget.SetColor(color);
        movesBar.SetColor(color);
        starBar.SetColor(color);
    }

    public void OnPressBooster()
    {
        Singleton<MainSceneController>.Instance.BoosterPanel.Show(this);
    }

    public void SetCollider(bool state)
    {
        SetModalColliderEnabled(state);
    }

    public override void SetLockedInterface(bool locked, bool colorAccordingToState = true)
    {
        // While LockedInterfaceLock is set, the whole call is ignored, including for the bottom
        // panel.
        if (LockedInterfaceLock) { return; }

        base.SetLockedInterface(locked, colorAccordingToState);

        if (bottomPanel != null)
        {
            bottomPanel.SetLockedInterface(locked, colorAccordingToState);
        }
    }

    public void SetPrimaryObjective(params Mission[] mainMissions)
    {
        // The widget is activated before its missions are set; SetMissions then picks the single
        // or composite display.
        PrimaryObjectiveWidget.gameObject.SetActive(true);
        PrimaryObjectiveWidget.SetMissions(mainMissions);
    }

    public void SetSecondaryObjective(params Mission[] secondaryMissions)
    {
        SecondaryObjectiveWidget.gameObject.SetActive(true);
        SecondaryObjectiveWidget.SetMissions(secondaryMissions);
    }

    /// <summary>
    /// Only widgets whose GameObject is active are refreshed. The two Set*Objective methods
    /// activate them, and an inactive widget may never have had missions set.
    /// </summary>
    public void UpdateObjectives()
    {
        if (PrimaryObjectiveWidget.gameObject.activeSelf)
        {
            this.PrimaryObjectiveWidget.UpdateMissions();
        }

        if (SecondaryObjectiveWidget.gameObject.activeSelf)
        {
            this.SecondaryObjectiveWidget.UpdateMissions();
        }
    }
}
