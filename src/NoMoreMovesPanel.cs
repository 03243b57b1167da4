/*
 * Out-of-moves prompt. It lists the main missions plus any bonus mission with their progress,
 * shows the extra-moves item's price and stock, and lets the player keep playing or end the game.
 * Initialize runs once, from Start or OnBeforeShow, and binds the moves item and the reward pane.
 * Ending the game only sets a flag; OnAfterHide turns that flag into a level failure after the
 * hide completes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class NoMoreMovesPanel : Panel 
{
    [SerializeField] private ParsePurchasableItem movesItem;
    [SerializeField] private UISprite sprite;
    [SerializeField] private UILabel title;
    [SerializeField] private UILabel description;
    [SerializeField] private UILabel price;
    [SerializeField] private UILabel quantity;
    [SerializeField] private Transform twoObjectives;
    [SerializeField] private Transform threeObjectives;
    [SerializeField] private GameObject keepPlayingPane;
    [SerializeField] private GameObject offStock;
    [SerializeField] private GameObject onStock;
    [SerializeField] private RewardPane rewardPane;
    
    protected ParsePurchasableItem Item { get; private set; }
    
    protected GameObject Offstock { get { return offStock; } }
    
    private ItemInfoPanel itemInfoPanel;
    
    /// <summary>
    /// Reset on every show. It is read only in OnAfterHide to decide whether the level fails.
    /// </summary>
    private bool pressedEndGame;
    
    private bool purchaseOnly;
    
    protected override void Initialize()
    {
        if (Initialized) { return; }
        
        base.Initialize();
        
        itemInfoPanel = Singleton<GlobalController>.Instance.ItemInfoPanel;
        
        SetItem(movesItem);
        
        rewardPane.Initialize(this);
    }
    
    /// <summary>
    /// True when the item can be activated in the current scene: on the map screen with
    /// ActivatableOnMap, or in the main scene with ActivatableIngame.
    /// </summary>
    private bool MayActivate()
    {
        bool mayActivate = this.Item.ActivatableOnMap && Singleton<GlobalController>.Instance.CurrentScene == SceneType.MapScreen;
        mayActivate |= this.Item.ActivatableIngame && Singleton<GlobalController>.Instance.CurrentScene == SceneType.Main;
        return mayActivate;
    }
    
    protected override void OnAfterHide()
    {
        base.OnAfterHide();
        
        if (pressedEndGame)
        {
            Singleton<GamePlay>.Instance.FailLevel();
        }
    }
    
    protected override void OnBeforeHide()
    {
        base.OnBeforeHide();
        
        Singleton<SoundManager>.Instance.Play(AudioType.PanelClose);
    }
    
    protected override void OnBeforeShow()
    {
        Initialize();
        
        base.OnBeforeShow();
        
        pressedEndGame = false;
        
        LevelData levelData = GamePlay.CurrentLevelData;
        List<Mission> missions = new List<Mission>(levelData.GetMainMissions());
        Mission bonusMission = levelData.GetBonusMission();
        if (bonusMission != null) missions.Add(bonusMission);
        
        // Fewer than three missions use the two-slot layout, and anything else uses the three-slot
        // layout. For example, two main missions plus a bonus makes 3, so three slots are used.
        // Missions beyond the slot count are not shown.
        bool twoMissions = missions.Count < 3;
        
        Transform displayParent = twoMissions ? twoObjectives : threeObjectives;
        twoObjectives.gameObject.SetActive(twoMissions);
        threeObjectives.gameObject.SetActive(!twoMissions);
        
        // Inactive children are included so that slots hidden on an earlier show can be found and
        // re-enabled.
        NoMoreMovesObjective[] objectives = displayParent.GetComponentsInChildren<NoMoreMovesObjective>(true);
        for (int i = 0; i < objectives.Length; i++)
        {
            if (i >= missions.Count)
            {
                objectives[i].gameObject.SetActive(false);
            }
            else
            {
                objectives[i].gameObject.SetActive(true);
                objectives[i].SetObjective(missions[i]);
            }
        }

        UpdateStock();

        // This runs after UpdateStock, so in time-limited levels it overrides whatever UpdateStock
        // chose for the off-stock section.
        if (GamePlay.CurrentLevelData.Mode == GameMode.TimeLimit)
        {
            // Disable the Keep playing pane
            keepPlayingPane.SetActive(false);

            // SetActive false to Offstock/bank page
            Offstock.SetActive(false);
        }
        
        Singleton<SoundManager>.Instance.Play(AudioType.PanelOpen);
        
        Singleton<SoundManager>.Instance.Play(AudioType.NoMoreMoves);

        rewardPane.OnBeforeShow();
    }
    
    /// <summary>
    /// Overridden with an empty body so that clicks outside this panel do nothing.
    /// </summary>
    public override void OnClickedOutsidePanel()
    {
    }
    
    public void OnPressEndGame()
    {
        pressedEndGame = true;
        
        Hide();
    }
    
    public void OnPressKeepPlaying()
    {
        itemInfoPanel.SetItem(movesItem, true, false, false);
        itemInfoPanel.Show(this);
    }
    
    /// <summary>
    /// Title and description are optional labels. purchaseOnly forces the off-stock layout in
    /// UpdateStock.
    /// </summary>
    public void SetItem(ParsePurchasableItem item, bool purchaseOnly = false)
    {
        this.Item = item;
        
        if (this.title != null)
        {
            this.title.text = item.Title;
        }
        
        sprite.spriteName = item.SpriteName;
        
        if (this.description != null)
        {
            this.description.text = item.Description;
        }
        
        price.text = item.Price.ToString();
        this.purchaseOnly = purchaseOnly;
    }
    
    private void Start()
    {
        Initialize();
    }
    
    /// <summary>
    /// Stock is read from movesItem for the current user. When activation is allowed here and the
    /// item is not purchase-only, a stock above 0 shows the on-stock section and 0 or less shows
    /// off-stock. For example, a stock of 2 in the main scene with ActivatableIngame shows
    /// on-stock.
    /// </summary>
    private void UpdateStock()
    {
        int stock = movesItem.GetQuantity(Singleton<GlobalController>.Instance.UserManager.CurrentUser);
        
        quantity.text = stock.ToString();
        
        if (!this.purchaseOnly && this.MayActivate())
        {
            offStock.SetActive(stock <= 0);
            onStock.SetActive(stock > 0);
        }
        else
        {
            // Must purchase from store.
            offStock.SetActive(true);
            onStock.SetActive(false);
        }
    }
}
