/*
 * A single-use good whose ProcessPurchase override leaves the user's data unchanged.
 */
using UnityEngine;

public partial class StoreSingleUseVG : StoreVirtualGood {

	public override void ProcessPurchase(UserData user) {
		
	}
}
