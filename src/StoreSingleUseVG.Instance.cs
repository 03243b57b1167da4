/*
 * Turns this store item into a Soomla SingleUseVG with its purchase type.
 */
using Soomla.Store;

public partial class StoreSingleUseVG {

	public override T GetInstance<T>() {
		var singleUseGood = new SingleUseVG(this.Name, this.Description, this.StoreItemId, GetPurchaseInstance());
		return (T)(object)singleUseGood;
	}
}
