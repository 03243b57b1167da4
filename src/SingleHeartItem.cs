/*
 * Heart item: buying charges its gold price through the base class, then adds one life; the
 * quantity shown is the inventory's heart count.
 */
using UnityEngine;

public class SingleHeartItem : ParsePurchasableItem {

	public override void Activate(UserData user) {

	}

	public override void ProcessPurchase(UserData user, bool free = false) {
		base.ProcessPurchase(user, free);
		user.LifeData.AddLife(false, false);
	}

	public override int GetQuantity(UserData user) {
		return user.Inventory.Hearts;
	}
}
