using UnityEngine;

/// <summary>
/// A gold pack as the gold panel shows it: the amount in the title, its icon, the store pack it buys
/// and the price to show until the market tells the real one.
/// </summary>
public class GoldItem : ScriptableObject {

	[SerializeField] string title; // The {0} of "GoldPanel.GoldBars"
	public string Title { get { return title; } }
	[SerializeField] string spriteName;
	public string SpriteName { get { return spriteName; } }
	[SerializeField] StoreVirtualCurrencyPack currencyPack;
	public StoreVirtualCurrencyPack CurrencyPack { get { return currencyPack; } }
	[SerializeField] string price; // Shown while the market price is unknown
	public string Price { get { return price; } }

	/// <summary>The pack's price as the market reported it; null or empty before the market refresh.</summary>
	public string MarketPriceAndCurrency { get { return currencyPack.MarketPriceAndCurrency; } }
}
