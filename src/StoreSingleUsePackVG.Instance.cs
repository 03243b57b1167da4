/*
 * Turns this store item into a Soomla SingleUsePackVG holding amount units of good.
 */
using Soomla.Store;

public partial class StoreSingleUsePackVG {

	public override T GetInstance<T>() {
		var singleUsePack = new SingleUsePackVG(good.StoreItemId, amount, this.Name, this.Description, this.StoreItemId, GetPurchaseInstance());
		return (T)(object)singleUsePack;
	}
}
