/*
 * Shows a two-step purchase dialog for one item: first a confirmation view, then a confirmed view.
 * It reports the user's choice through three events. A caller sets the item with SetItem and then
 * shows the panel, and OnBeforeShow resets the panel to the confirmation view and picks the
 * description texts. Confirm switches views, raises ItemPurchaseConfirmed with the item and plays
 * a sound, while OK and Cancel close the panel and each raise their own event.
 */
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

	/// <summary>
	/// Set true by OnPressConfirm and cleared on each show and on cancel. OnClickedOutsidePanel
	/// reads it to decide whether an outside click means OK or Cancel.
	/// </summary>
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

	/// <summary>
	/// Runs on every show, so a panel reopened after a confirmed purchase starts again in the
	/// confirmation view.
	/// </summary>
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
		this.ItemPurchaseCanceled.Raise(this);
	}

	public void OnPressConfirm()
	{
		this.preConfirmation.SetActive(false);
		this.postConfirmation.SetActive(true);
		// Listeners receive the item stored by SetItem, so SetItem must have run before the user
		// can confirm.
		this.ItemPurchaseConfirmed.Raise(this, new ItemPurchasedEventArgs(this.Item));
		this.itemPurchased = true;
		Singleton<SoundManager>.Instance.Play(AudioType.PurchaseConfirmation);
	}

	public void OnPressOK()
	{
		this.HideReopen(!this.activateOnPurchase);
		this.ItemPurchaseConfirmationClosed.Raise(this);
	}

	/// <summary>
	/// Call this before showing the panel, because OnBeforeShow reads activateOnPurchase to choose
	/// which texts to display.
	/// </summary>
	public void SetItem(ParsePurchasableItem item, bool activateOnPurchase = false, bool showParentOnActivation = true)
	{
		this.Item = item;
		this.sprite.spriteName = item.SpriteName;
		this.title.text = item.Title;
		this.activateOnPurchase = activateOnPurchase;
	}

	/// <summary>
	/// Each branch fills the pre and post labels as a pair: either the activate-on-purchase wording
	/// or the plain confirm and confirmed wording.
	/// </summary>
	private void UpdateDescriptions()
	{
		if (this.activateOnPurchase)
		{
			this.preDescription.text = Localization.Get("PurchaseConfirmationPanel.ActivationOnPurchasePre");
			this.postDescription.text = Localization.Get("PurchaseConfirmationPanel.ActivationOnPurchasePost");
		}
		else
		{
			this.preDescription.text = Localization.Get("PurchaseConfirmationPanel.ConfirmPurchase");
			this.postDescription.text = Localization.Get("PurchaseConfirmationPanel.PurchaseConfirmed");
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
