/*
 * Shows one shop entry for an item and opens the item info panel over the shop when clicked.
 * Initialize must run before any click, because it looks up the panels and registers user
 * listeners that keep the quantity label current.
 */
using System;
using UnityEngine;

public class ShopPanelItem : MonoBehaviour
{
	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UISprite sprite;

	[SerializeField]
	private UILabel price;

	[SerializeField]
	private UILabel quantity;

	[SerializeField]
	private GameObject buyButton;

	private ParsePurchasableItem item;

	private ItemInfoPanel itemInfoPanel;

	private ShopPanel shopPanel;

	private UserManager userManager;

	public void OnClick()
	{
		this.itemInfoPanel.SetItem(this.item, false, true, true);
		this.itemInfoPanel.Show(this.shopPanel);
	}

	public void Initialize(ParsePurchasableItem item)
	{
		this.item = item;
		this.title.text = Localization.Get(item.LocalizationKey).ToUpper();
		this.price.text = item.Price.ToString();
		this.sprite.spriteName = item.SpriteName;
		this.userManager = Singleton<GlobalController>.Instance.UserManager;
		this.userManager.RegisterCurrentUserChangedListener(this.OnCurrentUserChanged);
		this.userManager.CurrentUser.RegisterUserChangedListener(this.OnUserDataChanged);
		MapSceneController mapSceneController = Singleton<MapSceneController>.Instance;
		this.itemInfoPanel = mapSceneController.ItemInfoPanel;
		this.shopPanel = mapSceneController.ShopPanel;
		this.UpdateQuantity();
	}

	private void OnCurrentUserChanged(object sender, UserDataChangedArgs args)
	{
		// Unity's null check is true once this component is destroyed. In that case it stops
		// listening to the user manager instead of touching its destroyed labels.
		if (this == null)
		{
			this.userManager.UnregisterCurrentUserChangedListener(this.OnCurrentUserChanged);
			return;
		}
		this.OnUserDataChanged(sender, args);
		args.User.RegisterUserChangedListener(this.OnUserDataChanged);
	}

	private void OnUserDataChanged(object sender, UserDataChangedArgs args)
	{
		// A destroyed entry removes its listener from the user, so the listener is dropped the
		// next time that user's data changes.
		if (this == null)
		{
			args.User.UnregisterUserChangedListener(this.OnUserDataChanged);
			return;
		}
		this.UpdateQuantity();
	}

	private void UpdateQuantity()
	{
		int quantity = this.item.GetQuantity(this.userManager.CurrentUser);
		this.quantity.text = quantity.ToString();
		// The buy button hides only for a permanent item the user already owns. For example, a
		// permanent item with quantity 1 hides it, while a consumable with quantity 3 keeps it.
		this.buyButton.SetActive(!this.item.Permanent || quantity <= 0);
	}
}
