/*
 * Shows one booster in a store row, with its quantity, price, unlock level and locked state. A
 * click routes to either the locked-booster panel or the item info panel. Initialize runs lazily
 * from Start, OnBuy and UpdateStock, and it caches panels and the user manager from
 * GlobalController. It adds the booster panel only when a main scene controller exists. IsLocked
 * combines the unlock level with a rule for extra moves in timed levels, and UpdateStock uses it
 * to swap the locked and unlocked views and sprites.
 */
using System;
using UnityEngine;

public class StoreItem : MonoBehaviour
{
	[SerializeField]
	private ParsePurchasableItem purchasableItem;

	[SerializeField]
	private UISprite sprite;

	[SerializeField]
	private UILabel price;

	[SerializeField]
	private UILabel quantity;

	[SerializeField]
	private UILabel unlockedAtLevel;

	[SerializeField]
	private GameObject offStock;

	[SerializeField]
	private GameObject onStock;

	[SerializeField]
	private GameObject locked;

	[SerializeField]
	private GameObject unlocked;

	[SerializeField]
	private Panel parentPanel;

	[SerializeField]
	private UISprite buyButton;

	private BoosterPanel boosterPanel;

	private ItemInfoPanel itemInfoPanel;

	private LockedBoosterPanel lockedBoosterPanel;

	private UserManager userManager;

	private bool activateOnPurchase;

	/// <summary>
	/// Guards Initialize, so the lookups and the first UpdateStock run once even though three
	/// callers invoke it.
	/// </summary>
	private bool initialized;

	private bool showParentOnActivation = true;

	public Panel ParentPanel
	{
		set
		{
			this.parentPanel = value;
		}
	}

	private void Initialize()
	{
		if (this.initialized)
		{
			return;
		}
		this.initialized = true;
		GlobalController globalController = Singleton<GlobalController>.Instance;
		this.itemInfoPanel = globalController.ItemInfoPanel;
		this.lockedBoosterPanel = globalController.LockedBoosterPanel;
		this.userManager = globalController.UserManager;
		MainSceneController mainSceneController = Singleton<MainSceneController>.Instance;
		if (mainSceneController != null)
		{
			this.boosterPanel = mainSceneController.BoosterPanel;
		}
		this.UpdateStock();
	}

	/// <summary>
	/// Returns true when either condition holds. The first is that the user is below the item's
	/// unlock level, unless the booster panel forcefully unlocks it. The second is that, in the
	/// main scene with level data loaded, the item is X5ExtraMoves and the level mode is TimeLimit.
	/// For example, a level 3 user with an item that unlocks at level 5 sees it locked, unless it
	/// is forcefully unlocked.
	/// </summary>
	private bool IsLocked()
	{
		bool belowUnlockLevel = this.userManager.CurrentUser.CurrentLevel < this.purchasableItem.UnlockedAtLevel;
		if (this.boosterPanel != null && this.boosterPanel.IsForcefullyUnlocked(this.purchasableItem))
		{
			belowUnlockLevel = false;
		}
		// Outside the main scene, or before level data exists, the timed-level rule cannot lock
		// anything.
		bool extraMovesInTimedLevel = Singleton<MainSceneController>.Instance != null && GamePlay.CurrentLevelData != null;
		if (extraMovesInTimedLevel)
		{
			extraMovesInTimedLevel &= (this.purchasableItem.Type == MiniGamePrizeType.X5ExtraMoves);
			extraMovesInTimedLevel &= (GamePlay.CurrentLevelData.Mode == GameMode.TimeLimit);
		}
		return (extraMovesInTimedLevel || belowUnlockLevel) ? true : belowUnlockLevel;
	}

	public void OnBuy()
	{
		this.Initialize();
		if (this.IsLocked())
		{
			this.lockedBoosterPanel.SetItem(this.purchasableItem);
			this.lockedBoosterPanel.Show(this.parentPanel);
		}
		else
		{
			// Forwards the activation flags stored by SetPurchasableItem, which default to no
			// activation and to showing the parent.
			this.itemInfoPanel.SetItem(this.purchasableItem, this.activateOnPurchase, false, this.showParentOnActivation);
			this.itemInfoPanel.Show(this.parentPanel);
		}
	}

	/// <summary>
	/// Can be called before Start, because UpdateStock runs Initialize first.
	/// </summary>
	public void SetPurchasableItem(ParsePurchasableItem item, bool activateOnPurchase = false, bool showParentOnActivation = true)
	{
		this.purchasableItem = item;
		this.activateOnPurchase = activateOnPurchase;
		this.showParentOnActivation = showParentOnActivation;
		this.UpdateStock();
	}

	public void SetScale(float scale)
	{
		if (this.buyButton != null)
		{
			// Only the buy button is scaled, and its z scale stays at 1. Rows without a buy button
			// are left unchanged.
			this.buyButton.transform.localScale = new Vector3(scale, scale, 1f);
		}
	}

	private void Start()
	{
		this.Initialize();
	}

	public void UpdateStock()
	{
		this.Initialize();
		int quantity = this.purchasableItem.GetQuantity(this.userManager.CurrentUser);
		this.quantity.text = quantity.ToString();
		// onStock shows for a positive quantity. offStock ends up shown exactly when the quantity
		// is zero or less, whether or not the item is permanent.
		this.onStock.SetActive(quantity > 0);
		if (this.purchasableItem.Permanent && quantity > 0)
		{
			this.offStock.SetActive(false);
		}
		else
		{
			this.offStock.SetActive(quantity <= 0);
		}
		this.price.text = this.purchasableItem.Price.ToString();
		this.unlockedAtLevel.text = this.purchasableItem.UnlockedAtLevel.ToString();
		bool isLocked = this.IsLocked();
		this.locked.SetActive(isLocked);
		this.unlocked.SetActive(!isLocked);
		// Locked items use the item's disabled sprite, and unlocked items use the normal sprite.
		if (isLocked)
		{
			this.sprite.spriteName = this.purchasableItem.DisabledSpriteName;
		}
		else
		{
			this.sprite.spriteName = this.purchasableItem.SpriteName;
		}
	}
}
