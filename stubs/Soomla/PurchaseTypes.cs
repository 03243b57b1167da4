// Stands in for the Soomla Store SDK's purchase types and market item.
using System.Globalization;

namespace Soomla.Store
{
	public abstract class PurchaseType
	{
	}

	public class PurchaseWithMarket : PurchaseType
	{
		public MarketItem MarketItem;

		public PurchaseWithMarket(string productId, double price)
		{
			this.MarketItem = new MarketItem(productId, price);
		}
	}

	public class PurchaseWithVirtualItem : PurchaseType
	{
		public string TargetItemId;
		public int Amount;

		public PurchaseWithVirtualItem(string targetItemId, int amount)
		{
			this.TargetItemId = targetItemId;
			this.Amount = amount;
		}
	}

	public class MarketItem
	{
		public string ProductId;
		public string MarketPriceAndCurrency;

		public MarketItem(string productId, double price)
		{
			this.ProductId = productId;
			// A fixed dollar price here, where Soomla fills this from the market's localized
			// price.
			this.MarketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
		}
	}
}
