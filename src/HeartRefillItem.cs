using UnityEngine;

/// <summary>
/// A heart refill kept in the player's inventory: bought with gold into the stock; activating one
/// fills the player's lives up to the maximum.
/// </summary>
public class HeartRefillItem : ParsePurchasableItem {

	public override void Activate(UserData user) {
		user.Inventory.Hearts--;
		user.LifeData.CurrentLives += user.LifeData.MissingLives;
	}

	public override void ProcessPurchase(UserData user, bool free = false) {
		base.ProcessPurchase(user, free);
		user.Inventory.Hearts++;
	}

	public override int GetQuantity(UserData user) {
		return user.Inventory.Hearts;
	}
}
