/*
 * Serializes a good and an amount; its ProcessPurchase leaves the user's data as is.
 */
using UnityEngine;

public partial class StoreSingleUsePackVG : StoreVirtualGood {

	[SerializeField] StoreVirtualGood good;
	[SerializeField] int amount;

	public override void ProcessPurchase(UserData user) {
		
	}

}
