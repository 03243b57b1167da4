using System;
using UnityEngine;

public class PurchaseConfirmationPanel : Panel
{
	[SerializeField]
	private UISprite sprite;

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel preDescription;

	[SerializeField]
	private UILabel postDescription;

	[SerializeField]
	private GameObject preConfirmation;

	[SerializeField]
	private GameObject postConfirmation;

	private bool itemPurchased;

	private bool activateOnPurchase;

	public event EventHandler<ItemPurchasedEventArgs> ItemPurchaseConfirmed;

	public event EventHandler ItemPurchaseCanceled;

	public event EventHandler ItemPurchaseConfirmationClosed;

	protected ParsePurchasableItem Item
	{
		get;
		private set;
	}

	protected override void Initialize()
	{
		if (base.Initialized)
		{
			return;
		}
		base.Initialize();
		this.itemPurchased = false;
	}

	protected override void OnBeforeShow()
	{
		this.Initialize();
		this.itemPurchased = false;
		this.preConfirmation.SetActive(true);
		this.postConfirmation.SetActive(false);
		this.UpdateDescriptions();
		base.OnBeforeShow();
	}

	public override void OnClickedOutsidePanel()
	{
		if (this.itemPurchased)
		{
			this.OnPressOK();
		}
		else
		{
			this.OnPressCancel();
		}
	}

	public void OnPressCancel()
	{
		this.itemPurchased = false;
		this.Hide();
		EventHandlerExtensions.Raise(this.ItemPurchaseCanceled, this);
	}

	public void OnPressConfirm()
	{
		this.preConfirmation.SetActive(false);
		this.postConfirmation.SetActive(true);
		EventHandlerExtensions.Raise<ItemPurchasedEventArgs>(this.ItemPurchaseConfirmed, this, new ItemPurchasedEventArgs(this.Item));
		this.itemPurchased = true;
		Singleton<SoundManager>.Instance.Play(AudioType.PurchaseConfirmation, 1f, -1, 0.0, 1f);
	}

	public void OnPressOK()
	{
		this.HideReopen(!this.activateOnPurchase);
		EventHandlerExtensions.Raise(this.ItemPurchaseConfirmationClosed, this);
	}

	public void SetItem(ParsePurchasableItem item, bool activateOnPurchase = false, bool showParentOnActivation = true)
	{
		this.Item = item;
		this.sprite.spriteName = item.SpriteName;
		this.title.text = item.Title;
		this.activateOnPurchase = activateOnPurchase;
	}

	private void UpdateDescriptions()
	{
		if (this.activateOnPurchase)
		{
			this.preDescription.text = Localization.Get("PurchaseConfirmationPanel.ActivationOnPurchasePre", true);
			this.postDescription.text = Localization.Get("PurchaseConfirmationPanel.ActivationOnPurchasePost", true);
		}
		else
		{
			this.preDescription.text = Localization.Get("PurchaseConfirmationPanel.ConfirmPurchase", true);
			this.postDescription.text = Localization.Get("PurchaseConfirmationPanel.PurchaseConfirmed", true);
		}
	}
}
public class ItemPurchasedEventArgs : EventArgs
{
	public ParsePurchasableItem Item
	{
		get;
		set;
	}

	public ItemPurchasedEventArgs(ParsePurchasableItem item)
	{
		this.Item = item;
	}
}
