using UnityEngine;

/// <summary>
/// A booster kept in the player's inventory (five extra moves, paper kite, multicolour bomb): bought
/// with gold into the stock, taken from the stock when activated. BoosterManager applies its effect.
/// </summary>
public class BoosterItem : ParsePurchasableItem {

	public override void Activate(UserData user) {
		ChangeQuantity(user, -1);
	}

	public override void ProcessPurchase(UserData user, bool free = false) {
		base.ProcessPurchase(user, free);
		ChangeQuantity(user, 1);
	}

	public override int GetQuantity(UserData user) {
		switch (Type) {
			case MiniGamePrizeType.X5ExtraMoves: return user.Inventory.ExtraMoves;
			case MiniGamePrizeType.PaperKiteBooster: return user.Inventory.PaperKite;
			case MiniGamePrizeType.MultiColorBomb: return user.Inventory.MultiColourBomb;
		}
		return 0;
	}

	void ChangeQuantity(UserData user, int amount) {
		switch (Type) {
			case MiniGamePrizeType.X5ExtraMoves: user.Inventory.ExtraMoves += amount; break;
			case MiniGamePrizeType.PaperKiteBooster: user.Inventory.PaperKite += amount; break;
			case MiniGamePrizeType.MultiColorBomb: user.Inventory.MultiColourBomb += amount; break;
		}
	}
}
