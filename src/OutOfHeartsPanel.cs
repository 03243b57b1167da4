/*
 * Shows the out-of-hearts panel. On each show it picks one heart-refill view: hearts full, refill
 * items in stock, or none in stock. It also toggles the online and offline views and refreshes the
 * gold label, and Update keeps the refill timer text current. Buying a refill with gold goes
 * through the shared purchase confirmation panel, whose events are subscribed just before it opens
 * and removed by the confirm, cancel and close handlers. The shared panels and the user manager
 * come from GlobalController in Initialize, which OnBeforeShow runs first.
 */
using UnityEngine;
using System;

public class OutOfHeartsPanel : Panel {

	[SerializeField] HeartTimer heartTimer;
	[SerializeField] UILabel timerLabel;
	[SerializeField] ParsePurchasableItem heartRefillItem;
	[SerializeField] GameObject full;
	[SerializeField] GameObject onStock;
	[SerializeField] GameObject offStock;
	[SerializeField] UILabel buyHeartsPriceLabel;
	[SerializeField] UILabel buyHeartsQuantityLabel;
	[SerializeField] GameObject online;
	[SerializeField] GameObject offline;
	[SerializeField] UILabel gold;
	[SerializeField] RewardPane rewardPane;

	GoldPanel goldPanel;
	ItemInfoPanel itemInfoPanel;
	PurchaseConfirmationPanel confirmationPanel;
	AskForHeartsPanel askPanel;
	UserManager userManager;
	ConnectingFacebookPanel connectingPanel;

	/// <summary>
	/// Holds the result of UserManager.Buy from confirmation until the dialog closes or the
	/// purchase is canceled, both of which clear it.
	/// </summary>
	bool itemPurchased;

	/// <summary>
	/// The Initialized guard makes this run once per instance, so the price label is filled only
	/// here and not on every show.
	/// </summary>
	protected override void Initialize () {
		if(Initialized) return;
		base.Initialize();
		GlobalController globalController = Singleton<GlobalController>.Instance;
		goldPanel = globalController.GoldPanel;
		itemInfoPanel = globalController.ItemInfoPanel;
		confirmationPanel = globalController.PurchaseConfirmationPanel;
		askPanel = globalController.AskForHeartsPanel;
		connectingPanel = globalController.ConnectingPanel;
		userManager = globalController.UserManager;
		buyHeartsPriceLabel.text = heartRefillItem.Price.ToString();
		rewardPane.Initialize(this);
	}

	protected override void OnBeforeHide () {
		base.OnBeforeHide();
		Singleton<SoundManager>.Instance.Play(AudioType.PanelClose);
	}

	/// <summary>
	/// Initialize is one-shot, so calling it here as well as from the base show coroutine does no
	/// harm, and the fields used below are set before they are read.
	/// </summary>
	protected override void OnBeforeShow () {
		Initialize();
		base.OnBeforeShow();
		int buyHeartsQuantity = heartRefillItem.GetQuantity(userManager.CurrentUser);
		// With a full heart bar both stock views are hidden; otherwise exactly one shows, e.g. a
		// quantity of 0 shows offStock and a quantity of 2 shows onStock.
		if(heartTimer.HeartBar.IsFull) {
			full.SetActive(true);
			offStock.SetActive(false);
			onStock.SetActive(false);
		} else {
			full.SetActive(false);
			offStock.SetActive(buyHeartsQuantity <= 0);
			onStock.SetActive(buyHeartsQuantity > 0);
		}
		// The reward pane is hidden once the player has at least one life; nothing here switches
		// it back on when lives are zero.
		if(userManager.CurrentUser.LifeData.CurrentLives > 0) {
			rewardPane.SetActive(false);			
		}
		bool isOffline = userManager.CurrentUser.Offline;
		offline.SetActive(isOffline);
		online.SetActive(!isOffline);
		buyHeartsQuantityLabel.text = buyHeartsQuantity.ToString();
		UpdateGold();
		Singleton<SoundManager>.Instance.Play(AudioType.PanelOpen);
	}

	/// <summary>
	/// Overridden so a click outside does not close this panel, unlike the base behaviour that
	/// forwards the click to PanelManager.
	/// </summary>
	public override void OnClickedOutsidePanel () {
		// Do nothing
	}

	public void OnPressActivate () {
		itemInfoPanel.SetItem(heartRefillItem, false, false, true);
		itemInfoPanel.Show(this);
	}

	/// <summary>
	/// When online, the ask panel is shown with this panel's parent rather than this panel, so
	/// closing it reopens whatever was beneath this one.
	/// </summary>
	public void OnPressAskFriends () {
		if(userManager.CurrentUser.Offline) {
			connectingPanel.Show(this, true);
		} else {
			askPanel.Show(Parent);
		}
	}

	/// <summary>
	/// Gold below the price opens the gold panel instead, while gold equal to the price is enough.
	/// Handlers are added on every confirmed opening, so every path out of the dialog must remove
	/// them or the next press would attach duplicates.
	/// </summary>
	public void OnPressGold () {
		if(userManager.CurrentUser.Inventory.Gold < heartRefillItem.Price) {
			goldPanel.Show(this);
		} else {
			confirmationPanel.ItemPurchaseConfirmed += OnBuyConfirmed;
			confirmationPanel.ItemPurchaseConfirmationClosed += OnItemPurchaseConfirmationDialogClosed;
			confirmationPanel.ItemPurchaseCanceled += OnBuyCanceled;
			confirmationPanel.SetItem(heartRefillItem, false, true);
			confirmationPanel.Show(this);
		}
	}

	/// <summary>
	/// Removes all three handlers added in OnPressGold.
	/// </summary>
	void OnBuyCanceled (object sender, EventArgs args) {
		confirmationPanel.ItemPurchaseConfirmed -= OnBuyConfirmed;
		confirmationPanel.ItemPurchaseCanceled -= OnBuyCanceled;
		confirmationPanel.ItemPurchaseConfirmationClosed -= OnItemPurchaseConfirmationDialogClosed;
		itemPurchased = false;
	}

	/// <summary>
	/// Only the confirmed handler is removed here; the cancel and close handlers stay until the
	/// dialog closes. If the confirmed item differs, this panel adopts it for later shows and
	/// purchases.
	/// </summary>
	void OnBuyConfirmed (object sender, ItemPurchasedEventArgs args) {
		confirmationPanel.ItemPurchaseConfirmed -= OnBuyConfirmed;
		if(args.Item != heartRefillItem) {
			Debug.LogWarning("Trying to buy a different item than the one referenced by OutOfHeartsPanel");
			heartRefillItem = args.Item;
		}
		itemPurchased = userManager.Buy(heartRefillItem);
	}

	/// <summary>
	/// Removes the remaining two handlers, completing the cleanup begun in OnBuyConfirmed.
	/// </summary>
	void OnItemPurchaseConfirmationDialogClosed (object sender, EventArgs args) {
		confirmationPanel.ItemPurchaseCanceled -= OnBuyCanceled;
		confirmationPanel.ItemPurchaseConfirmationClosed -= OnItemPurchaseConfirmationDialogClosed;
		if(itemPurchased) {
			itemPurchased = false;
		}
	}

	/// <summary>
	/// The timer text is polled every frame so the countdown keeps moving while the panel is open.
	/// </summary>
	protected override void Update () {
		base.Update();
		timerLabel.text = heartTimer.TimerText;
	}

	/// <summary>
	/// Joins the localized prefix and the gold amount with a space, e.g. a gold of 250 gives the
	/// prefix followed by " 250".
	/// </summary>
	void UpdateGold() {
		gold.text = string.Format("{0} {1}", Localization.Get("ShopPanel.YouHave"), userManager.CurrentUser.Inventory.Gold);
	}

}
