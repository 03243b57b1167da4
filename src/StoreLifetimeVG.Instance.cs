/*
 * Turns this store item into a Soomla LifetimeVG with its purchase type.
 */
using Soomla.Store;

public partial class StoreLifetimeVG {

	public override T GetInstance<T>() {
		var lifetimeGood = new LifetimeVG(this.Name, this.Description, this.StoreItemId, GetPurchaseInstance());
		return (T)(object)lifetimeGood;
	}
}
