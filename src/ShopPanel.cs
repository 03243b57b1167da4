/*
 * Lists purchasable items that are unlocked for the current user, sorted by price, and keeps a
 * gold label in step with the user's data. Listeners are registered on the user manager and on the
 * current user, and they follow the user when it changes. The item grid is rebuilt on each show
 * from a prefab.
 */
using ExtensionHelpers;
using System;
using UnityEngine;

public class ShopPanel : Panel
{
	private UserManager userManager;

	[SerializeField]
	private UILabel gold;

	[SerializeField]
	private ShopPanelItem itemPrefab;

	[SerializeField]
	private UIGrid grid;

	[SerializeField]
	private UIScrollView scrollView;

	[SerializeField]
	private ParsePurchasableItem[] purchasableItems;

	protected override void Initialize()
	{
		if (base.Initialized)
		{
			return;
		}
		base.Initialize();
		this.userManager = Singleton<GlobalController>.Instance.UserManager;
		this.userManager.RegisterCurrentUserChangedListener(this.OnCurrentUserChanged);
		this.userManager.CurrentUser.RegisterUserChangedListener(this.OnUserDataChanged);
		// Sorts the serialized array in place once, in ascending order by price, so UpdateItems
		// creates grid entries cheapest first.
		Array.Sort<ParsePurchasableItem>(this.purchasableItems, (ParsePurchasableItem x, ParsePurchasableItem y) => x.Price.CompareTo(y.Price));
	}

	protected override void OnActivate()
	{
		this.grid.Reposition();
	}

	protected override void OnBeforeHide()
	{
		base.OnBeforeHide();
		Singleton<SoundManager>.Instance.Play(AudioType.PanelClose);
	}

	protected override void OnBeforeShow()
	{
		this.Initialize();
		base.SetScrollbar(this.scrollView);
		this.UpdateGold();
		this.UpdateItems();
		Singleton<SoundManager>.Instance.Play(AudioType.PanelOpen);
	}

	/// <summary>
	/// Refreshes the gold label for the new user and subscribes to that user's changes.
	/// </summary>
	private void OnCurrentUserChanged(object sender, UserDataChangedArgs args)
	{
		this.OnUserDataChanged(sender, args);
		args.User.RegisterUserChangedListener(this.OnUserDataChanged);
	}

	private void OnUserDataChanged(object sender, UserDataChangedArgs args)
	{
		// Unity's overloaded equality makes a destroyed component compare equal to null. A
		// destroyed panel removes its listener from the user instead of updating labels.
		if (this == null)
		{
			args.User.UnregisterUserChangedListener(this.OnUserDataChanged);
			return;
		}
		this.UpdateGold();
	}

	private void UpdateGold()
	{
		this.gold.text = string.Format("{0} {1}", Localization.Get("ShopPanel.YouHave"), this.userManager.CurrentUser.Inventory.Gold);
	}

	private void UpdateItems()
	{
		// Old entries are destroyed before new ones are added, so repeated shows do not duplicate
		// items.
		this.grid.transform.DestroyChildren(true);
		foreach (ParsePurchasableItem purchasableItem in this.purchasableItems)
		{
			// Items whose UnlockedAtLevel is at or below the user's current level are shown. For
			// example, at level 5 an item that unlocks at 5 appears and one that unlocks at 6 does
			// not.
			if (purchasableItem.UnlockedAtLevel <= this.userManager.CurrentUser.CurrentLevel)
			{
				ShopPanelItem shopPanelItem = UnityEngine.Object.Instantiate<ShopPanelItem>(this.itemPrefab);
				shopPanelItem.transform.parent = this.grid.transform;
				shopPanelItem.transform.position = Vector3.zero;
				// Reparenting keeps world scale, so the prefab's own local scale is restored
				// explicitly.
				shopPanelItem.transform.localScale = this.itemPrefab.transform.localScale;
				shopPanelItem.Initialize(purchasableItem);
			}
		}
	}
}
