/*
 * Adds currencyAmount to the user's gold when CustomSoomlaStore reports that this pack was
 * purchased.
 */
using UnityEngine;
using Soomla.Store;

public partial class StoreVirtualCurrencyPack : StorePurchasableVirtualItem {

	[SerializeField] StoreVirtualCurrency currency;
	[SerializeField] int currencyAmount;

	public override void ProcessPurchase(UserData user) {
		user.Inventory.Gold += currencyAmount;
	}
}
