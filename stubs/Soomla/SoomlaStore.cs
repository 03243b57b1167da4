// Stands in for the Soomla Store SDK's store, inventory and events: no real billing, market purchases answer unpaid.
using System;
using System.Collections.Generic;

namespace Soomla.Store
{
	public interface IStoreAssets
	{
		int GetVersion();
		VirtualCurrency[] GetCurrencies();
		VirtualGood[] GetGoods();
		VirtualCurrencyPack[] GetCurrencyPacks();
		VirtualCategory[] GetCategories();
	}

	public static class SoomlaStore
	{
		/// <summary>Set by tests only: when true a market purchase is paid at once; by default it is answered unpaid.</summary>
		public static bool BillingPaidForTests;

		internal static Dictionary<string, VirtualItem> Items = new Dictionary<string, VirtualItem>();

		public static void Initialize(IStoreAssets assets)
		{
			Items = new Dictionary<string, VirtualItem>();
			// Unlike Soomla, a new Initialize drops every event listener and every balance;
			// balances live only in memory, where Soomla keeps them in local storage.
			StoreEvents.Clear();
			foreach (var item in assets.GetCurrencies()) Items[item.ItemId] = item;
			foreach (var item in assets.GetGoods()) Items[item.ItemId] = item;
			foreach (var item in assets.GetCurrencyPacks()) Items[item.ItemId] = item;
			StoreInventory.Balances.Clear();
		}

		/// <summary>No billing service is started; the market items refresh is reported from the assets' market prices.</summary>
		public static void StartIabServiceInBg()
		{
			var marketItems = new List<MarketItem>();
			foreach (var item in Items.Values)
			{
				var purchasable = item as PurchasableVirtualItem;
				if (purchasable != null && purchasable.PurchaseType is PurchaseWithMarket)
				{
					marketItems.Add(((PurchaseWithMarket)purchasable.PurchaseType).MarketItem);
				}
			}
			StoreEvents.MarketItemsRefreshFinished(marketItems);
		}
	}

	public static class StoreInventory
	{
		const int ItemNotFoundError = 1;

		internal static Dictionary<string, int> Balances = new Dictionary<string, int>();

		public static void BuyItem(string itemId)
		{
			VirtualItem found;
			SoomlaStore.Items.TryGetValue(itemId, out found);
			var item = found as PurchasableVirtualItem;
			if (item == null || item.PurchaseType == null)
			{
				// An unknown id, or one with no purchase type, raises OnUnexpectedStoreError and
				// returns, where Soomla's BuyItem throws VirtualItemNotFoundException for an
				// unknown id.
				if (StoreEvents.OnUnexpectedStoreError != null) StoreEvents.OnUnexpectedStoreError(ItemNotFoundError);
				return;
			}

			var withItem = item.PurchaseType as PurchaseWithVirtualItem;
			if (withItem != null)
			{
				if (GetBalance(withItem.TargetItemId) < withItem.Amount) throw new InsufficientFundsException(withItem.TargetItemId);
				Change(withItem.TargetItemId, -withItem.Amount);
			}
			else if (!SoomlaStore.BillingPaidForTests)
			{
				if (StoreEvents.OnBillingNotSupported != null) StoreEvents.OnBillingNotSupported();
				return;
			}

			Give(item);
			if (StoreEvents.OnItemPurchased != null) StoreEvents.OnItemPurchased(item, string.Empty);
		}

		static int GetBalance(string itemId)
		{
			int balance;
			Balances.TryGetValue(itemId, out balance);
			return balance;
		}

		static void Give(PurchasableVirtualItem item)
		{
			var currencyPack = item as VirtualCurrencyPack;
			var goodsPack = item as SingleUsePackVG;
			if (currencyPack != null) Change(currencyPack.CurrencyItemId, currencyPack.CurrencyAmount);
			else if (goodsPack != null) Change(goodsPack.GoodItemId, goodsPack.GoodAmount);
			else Change(item.ItemId, 1);
		}

		static void Change(string itemId, int amount)
		{
			int balance = GetBalance(itemId) + amount;
			Balances[itemId] = balance;
			VirtualItem item;
			SoomlaStore.Items.TryGetValue(itemId, out item);
			var currency = item as VirtualCurrency;
			if (currency != null && StoreEvents.OnCurrencyBalanceChanged != null) StoreEvents.OnCurrencyBalanceChanged(currency, balance, amount);
		}
	}

	public static class StoreEvents
	{
		public static Action OnBillingNotSupported;
		public static Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
		public static Action<PurchasableVirtualItem, string> OnItemPurchased;
		public static Action<string> OnMarketItemsRefreshFailed;
		public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
		public static Action<int> OnUnexpectedStoreError;

		static Action<List<MarketItem>> onMarketItemsRefreshFinished;
		static List<MarketItem> pendingMarketItems;

		/// <summary>A refresh that finished while nobody listened is handed to the next listener, as a background refresh would arrive later.</summary>
		public static event Action<List<MarketItem>> OnMarketItemsRefreshFinished
		{
			add
			{
				onMarketItemsRefreshFinished += value;
				if (pendingMarketItems != null)
				{
					var items = pendingMarketItems;
					pendingMarketItems = null;
					value(items);
				}
			}
			remove
			{
				onMarketItemsRefreshFinished -= value;
			}
		}

		/// <summary>A store initialized anew (the game restarted in the same process) drops the listeners of the one before.</summary>
		internal static void Clear()
		{
			OnBillingNotSupported = null;
			OnCurrencyBalanceChanged = null;
			OnItemPurchased = null;
			OnMarketItemsRefreshFailed = null;
			OnMarketPurchaseCancelled = null;
			OnUnexpectedStoreError = null;
			onMarketItemsRefreshFinished = null;
			pendingMarketItems = null;
		}

		internal static void MarketItemsRefreshFinished(List<MarketItem> items)
		{
			if (onMarketItemsRefreshFinished == null) pendingMarketItems = items;
			else onMarketItemsRefreshFinished(items);
		}
	}

	public class InsufficientFundsException : Exception
	{
		public InsufficientFundsException(string itemId)
			: base("Not enough " + itemId + " to buy this item.")
		{
		}
	}
}
