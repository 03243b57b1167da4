/*
 * Turns this store item into a Soomla VirtualCurrencyPack granting currencyAmount of currency.
 */
using Soomla.Store;

public partial class StoreVirtualCurrencyPack {

	public override T GetInstance<T>() {
		var currencyPack = new VirtualCurrencyPack(this.Name, this.Description, this.StoreItemId, currencyAmount, currency.ItemId, GetPurchaseInstance());
		return (T)(object)currencyPack;
	}
}
