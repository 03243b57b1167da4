/*
 * Presents one purchasable item with its picture, text and price, and lets the player buy it with
 * gold or activate an owned copy. SetItem fills the display and chooses between the buy view
 * (offStock) and the use view (onStock). Buying goes through the shared purchase confirmation
 * panel: OnBuy subscribes three handlers, the confirmed handler performs the purchase, and the
 * closed handler then hides this panel, activates the item or reopens it. Activation is allowed
 * only in a scene the item permits, and when a booster manager exists it also starts the matching
 * booster.
 */
using System;
using UnityEngine;

public class ItemInfoPanel : Panel
{
    [SerializeField]
    private UISprite sprite;

    [SerializeField]
    private UILabel title;

    [SerializeField]
    private UILabel description;

    [SerializeField]
    private UILabel price;

    [SerializeField]
    private GameObject offStock;

    [SerializeField]
    private GameObject onStock;

    private bool activateOnPurchase;

    private bool showParentOnActivation;

    /// <summary>
    /// Set by OnBuyConfirmed to the result of UserManager.Buy and read by the closed handler to
    /// decide what follows; reset to false at the start of each purchase and after it is consumed.
    /// </summary>
    private bool itemPurchased;

    protected GamePlay gameplay;

    private BoosterManager boosterManager;

    private GoldPanel goldPanel;

    private PurchaseConfirmationPanel confirmationPanel;

    protected ParsePurchasableItem Item
    {
        get;
        private set;
    }

    protected GameObject Offstock
    {
        get
        {
            return this.offStock;
        }
    }

    public bool ActivatedItem
    {
        get;
        protected set;
    }

    protected UserManager UserManager
    {
        get;
        private set;
    }

    public ItemInfoPanel()
    {
    }

    protected override void Initialize()
    {
        if (base.Initialized)
        {
            return;
        }
        base.Initialize();
        GlobalController instance = Singleton<GlobalController>.Instance;
        this.goldPanel = instance.GoldPanel;
        this.confirmationPanel = instance.PurchaseConfirmationPanel;
        this.UserManager = instance.UserManager;
        this.boosterManager = Singleton<BoosterManager>.Instance;
        // GamePlay is picked up only if it exists when Initialize runs; otherwise gameplay keeps
        // its previous value.
        if (Singleton<GamePlay>.Instance != null)
        {
            this.gameplay = Singleton<GamePlay>.Instance;
        }
        this.ActivatedItem = false;
    }

    private void ActivateItem()
    {
        // Guard shared by the button and purchase paths, so a press in a scene the item does not
        // allow only logs a warning.
        if (!this.MayActivate())
        {
            UnityEngine.Debug.LogWarning("Tried to activate item without permission to do so.");
            return;
        }
        this.ActivatedItem = true;
        this.Item.Activate(this.UserManager.CurrentUser);
        this.UserManager.SaveData();
        // HideReopen receives showParentOnActivation, which SetItem defaults to true; the board
        // return and booster start happen after this call.
        this.HideReopen(this.showParentOnActivation);
        if (this.boosterManager != null)
        {
            if (this.Item.ReturnToBoardOnActivation)
            {
                this.gameplay.ReturnToBoard();
            }
            this.boosterManager.ActivateBooster(this.Item.Type, null, null);
        }
    }

    private bool MayActivate()
    {
        // The two scene checks combine with OR: an item flagged for both map and game may be used
        // in either scene, and one flagged for neither can never be activated.
        bool mayActivate = this.Item.ActivatableOnMap && Singleton<GlobalController>.Instance.CurrentScene == SceneType.MapScreen;
        mayActivate |= this.Item.ActivatableIngame && Singleton<GlobalController>.Instance.CurrentScene == SceneType.Main;
        return mayActivate;
    }

    public void OnPressActivate()
    {
        this.ActivateItem();
    }

    protected override void OnBeforeHide()
    {
        base.OnBeforeHide();
        Singleton<SoundManager>.Instance.Play(AudioType.PanelClose);
    }

    protected override void OnBeforeShow()
    {
        base.OnBeforeShow();
        this.ActivatedItem = false;
        Singleton<SoundManager>.Instance.Play(AudioType.PanelOpen);
    }

    public void OnBuy()
    {
        UserData currentUser = this.UserManager.CurrentUser;
        // Not enough gold sends the player to the gold panel instead; with 40 gold against a price
        // of 50 it opens and no handlers are subscribed.
        if (currentUser.Inventory.Gold < this.Item.Price)
        {
            this.goldPanel.Show(this);
            return;
        }
        this.itemPurchased = false;
        // These subscriptions are removed by the cancel, confirmed and closed handlers below as
        // the dialog reports each outcome.
        this.confirmationPanel.ItemPurchaseConfirmed += this.OnBuyConfirmed;
        this.confirmationPanel.ItemPurchaseConfirmationClosed += this.OnItemPurchaseConfirmationDialogClosed;
        this.confirmationPanel.ItemPurchaseCanceled += this.OnBuyCanceled;
        this.confirmationPanel.SetItem(this.Item, this.activateOnPurchase, this.showParentOnActivation);
        this.confirmationPanel.Show(this.Parent);
    }

    protected virtual void OnBuyCanceled(object sender, EventArgs args)
    {
        this.confirmationPanel.ItemPurchaseConfirmed -= this.OnBuyConfirmed;
        this.confirmationPanel.ItemPurchaseCanceled -= this.OnBuyCanceled;
        this.confirmationPanel.ItemPurchaseConfirmationClosed -= this.OnItemPurchaseConfirmationDialogClosed;
        this.itemPurchased = false;
    }

    protected virtual void OnBuyConfirmed(object sender, ItemPurchasedEventArgs args)
    {
        this.confirmationPanel.ItemPurchaseConfirmed -= this.OnBuyConfirmed;
        // If the dialog reports a different item, the panel adopts that item and buys it instead.
        if (args.Item != this.Item)
        {
            UnityEngine.Debug.LogWarning("Trying to buy a different item than the one referenced by ItemInfoPanel");
            this.Item = args.Item;
        }
        this.itemPurchased = this.UserManager.Buy(this.Item);
    }

    protected virtual void OnItemPurchaseConfirmationDialogClosed(object sender, EventArgs args)
    {
        this.confirmationPanel.ItemPurchaseCanceled -= this.OnBuyCanceled;
        this.confirmationPanel.ItemPurchaseConfirmationClosed -= this.OnItemPurchaseConfirmationDialogClosed;
        // Closing the dialog without a successful purchase just hides this panel.
        if (!this.itemPurchased)
        {
            UnityEngine.Debug.LogWarning("Closed purchase confirmation dialog without purchasing");
            this.Hide();
            return;
        }
        this.itemPurchased = false;
        // After a purchase, the item is used at once only if activateOnPurchase was set and the
        // current scene allows it; otherwise the panel is hidden and reopened.
        if (this.MayActivate() && this.activateOnPurchase)
        {
            this.ActivateItem();
            return;
        }
        this.HideReopen(true);
    }

    public void SetItem(ParsePurchasableItem item, bool activateOnPurchase = false, bool purchaseOnly = false, bool showParentOnActivation = true)
    {
        this.Item = item;
        this.activateOnPurchase = activateOnPurchase;
        this.showParentOnActivation = showParentOnActivation;
        // Title and description labels are optional and skipped when unassigned; sprite and price
        // labels are set unconditionally.
        if (this.title != null)
        {
            this.title.text = item.Title;
        }
        this.sprite.spriteName = item.SpriteName;
        if (this.description != null)
        {
            this.description.text = item.Description;
        }
        this.price.text = item.Price.ToString();
        int quantity = item.GetQuantity(this.UserManager.CurrentUser);
        // Purchase-only mode, or a scene where the item cannot be used, always shows the buy view.
        // Otherwise the owned quantity picks the view: 0 shows buy, 2 shows use.
        if (purchaseOnly || !this.MayActivate())
        {
            this.offStock.SetActive(true);
            this.onStock.SetActive(false);
            return;
        }
        this.offStock.SetActive(quantity <= 0);
        this.onStock.SetActive(quantity > 0);
    }

    private void Start()
    {
        this.Initialize();
    }
}
