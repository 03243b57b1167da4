using UnityEngine;
using Soomla.Store;

public abstract class ParsePurchasableItem : ScriptableObject {

	[SerializeField] string localizationKey;
	public string LocalizationKey { get { return localizationKey; } }
	[SerializeField] MiniGamePrizeType type; // The prize id
	public MiniGamePrizeType Type { get { return type; } } 
	[SerializeField] int price; // The price in gold
	public int Price { get { return price; } } 
	[SerializeField] string spriteName; // The icon name
	public string SpriteName { get { return spriteName; } }
	[SerializeField] string disabledSpriteName; // The icon name for when the item is not available for buying.
	public string DisabledSpriteName { get { return disabledSpriteName; } }
	[SerializeField] [LocalizationKey] string titleKey;
	public string Title { get { return Localization.Get(titleKey); } } // The title of the item
	[SerializeField] [LocalizationKey] string descriptionKey;
	public string Description { get { return Localization.Get(descriptionKey); } }
	[SerializeField] bool permanent; // Determines if the item should stay after it it activated.
	public bool Permanent { get { return permanent; } }
	[SerializeField] int unlockedAtLevel; // The level where this item is introduced. 
	public int UnlockedAtLevel { get { return unlockedAtLevel; } }
	[SerializeField] bool activatableIngame = true;
	public bool ActivatableIngame { get { return activatableIngame; } }
	[SerializeField] bool activatableOnMap = true;
	public bool ActivatableOnMap { get { return activatableOnMap; } }
	[SerializeField] bool returnToBoardOnActivation; // Should user return to main board after activating item?
	public bool ReturnToBoardOnActivation { get { return returnToBoardOnActivation; } }

	public abstract void Activate(UserData user);
	public virtual bool IsPurchasable(UserData user) {
		return true;
	}

	public virtual void ProcessPurchase(UserData user, bool free = false) {
		if (!free) user.Inventory.Gold -= Price;
	}

	public abstract int GetQuantity(UserData user);

}
