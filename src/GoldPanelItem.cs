/*
 * One gold-pack row. Initialize fills the title, sprite and price from a GoldItem and keeps its
 * currency pack. A click opens the connecting-store panel with the gold panel as parent, and that
 * panel starts the purchase.
 */
using UnityEngine;

public class GoldPanelItem : MonoBehaviour
{
	#region SERIALIZED FIELDS
	
	[SerializeField] private UILabel title;
	[SerializeField] private UILabel price;
	[SerializeField] private UISprite sprite;

	[SerializeField] private GameObject buyButton;
	#endregion
	
	#region PRIVATE FIELDS

	private ConnectingStorePanel connectingStorePanel;
	private StoreVirtualCurrencyPack currencyPack;
	private GoldPanel goldPanel;
	#endregion
	
	#region PUBLIC METHODS

	public void Initialize(GoldItem item)
	{
		GlobalController globalController = GlobalController.Instance;
		connectingStorePanel = globalController.ConnectingStorePanel;
		goldPanel = globalController.GoldPanel;
		
		title.text = string.Format(Localization.Get("GoldPanel.GoldBars"), item.Title);
		sprite.spriteName = item.SpriteName;
		currencyPack = item.CurrencyPack;
		
		// Prefers the market price string. When that is null or empty, it falls back to
		// item.Price.
		if(item.MarketPriceAndCurrency != null && item.MarketPriceAndCurrency.Length > 0) {
			price.text = item.MarketPriceAndCurrency;
		}
		else {
			price.text = item.Price;
		}
	}


	public void OnClick() {
		connectingStorePanel.Show(goldPanel, currencyPack);
	}
	#endregion
}
