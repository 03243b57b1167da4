/*
 * Abstract base for store items that can be bought, holding the purchase settings and the
 * localized market price that CustomSoomlaStore fills in after a market refresh.
 */
using UnityEngine;
using Soomla.Store;

public abstract class StorePurchasableVirtualItem : StoreVirtualItem {

	[SerializeField] StorePurchaseType purchaseType;
	[SerializeField] StoreVirtualCurrency purchaseCurrency;
	[SerializeField] float price;

	[SerializeField] string facebookProductURL;

	public string MarketPriceAndCurrency { get; set; }
	public string FacebookProductURL { get { return facebookProductURL; } }
	/// <summary>
	/// Adds "_gold" when the Gold setting is on, the same suffix CustomSoomlaStore uses when buying
	/// and indexing items.
	/// </summary>
	public string StoreItemId { get { return Singleton<Settings>.Instance.Gold ? this.ItemId+"_gold" : this.ItemId; } }

	public abstract T GetInstance<T>() where T : PurchasableVirtualItem;

	/// <summary>
	/// Market purchases keep the float price, while currency purchases truncate it to int, so 4.99
	/// becomes 4; any other purchase type yields null.
	/// </summary>
	protected PurchaseType GetPurchaseInstance() {
		PurchaseType purchaseTypeVC = null;

		if (purchaseType == StorePurchaseType.Market) {
			purchaseTypeVC = new PurchaseWithMarket(this.ItemId, price);
		} else 	if (purchaseType == StorePurchaseType.VirtualItem) {
			purchaseTypeVC = new PurchaseWithVirtualItem(purchaseCurrency.ItemId, (int)price);
		}

		return purchaseTypeVC;
	}

	public abstract void ProcessPurchase(UserData user);

}
