/*
 * A lifetime good whose ProcessPurchase override leaves the user's data unchanged.
 */
using Soomla.Store;

public partial class StoreLifetimeVG : StoreVirtualGood {
	public override void ProcessPurchase(UserData user) {
		
	}
}
