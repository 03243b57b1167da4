using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;
using System;

public class CustomSoomlaStore : MonoBehaviour, IStoreAssets {

	[SerializeField] StoreVirtualCategory[] categories;
	[SerializeField] StoreVirtualCurrency currency;
	[SerializeField] StoreVirtualCurrencyPack[] currencyPacks;
	[SerializeField] StoreVirtualGood[] virtualGoods;
	[SerializeField] StoreLifetimeVG[] lifetimeGoods;

	Dictionary<string,StorePurchasableVirtualItem> itemById;
	UserManager userManager;
	bool initialized;

	/// This version number must incremented with every change in StoreAssets it
	/// is essential for proper upgrade of your game's users.
	/// ATTENTION: DO NOT CHANGE THIS VALUE BY HAND
	private static readonly int Version = 62;

	/// <summary>
	/// Tries to buy the specified item.
	/// </summary>
	/// <param name="item">Item to buy.</param>
	/// <returns>Returns true if the item was brought. False if there was insufficient funds.</returns>
	public bool Buy(StorePurchasableVirtualItem item) {
		try	{
			string itemSuffix = Singleton<Settings>.Instance.Gold ? "_gold" : string.Empty;
			StoreInventory.BuyItem(item.ItemId+itemSuffix);
			return true;
		} catch (InsufficientFundsException ex) {
			Debug.LogWarning(ex.Message);
			return false;
		}
	}

	/// <summary>
	/// Retrieves the virtual categories.
	/// </summary>
	/// <returns>Virtual categories.</returns>
	public VirtualCategory[] GetCategories() {
		var virtualItems = new List<VirtualCategory>();
		foreach(var category in categories) virtualItems.Add(category.GetInstance());
		return virtualItems.ToArray();
	}

	/// <summary>
	/// Retrieves the currencies.
	/// </summary>
	/// <returns>Virtual currencies.</returns>
	public VirtualCurrency[] GetCurrencies() {
		return new VirtualCurrency[] { currency.GetInstance() };
	}

	/// <summary>
	/// Retrieves the currency packs.
	/// </summary>
	/// <returns>Currency packs.</returns>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		var virtualCurrencyPacks = new List<VirtualCurrencyPack>();
		foreach(var currencyPack in currencyPacks) virtualCurrencyPacks.Add(currencyPack.GetInstance<VirtualCurrencyPack>());
		return virtualCurrencyPacks.ToArray();
	}

	/// <summary>
	/// Retrieves the goods.
	/// </summary>
	/// <returns>Goods.</returns>
	public VirtualGood[] GetGoods() {
		var result = new List<VirtualGood>();
		foreach(var good in virtualGoods) result.Add(good.GetInstance<VirtualGood>());
		result.AddRange(GetLifetimeGoods());
		return result.ToArray();
	}

	/// <summary>
	/// Retrieves the lifetime goods.
	/// </summary>
	/// <returns>Lifetime goods.</returns>
	public VirtualGood[] GetLifetimeGoods() {
		var result = new List<LifetimeVG>();
		foreach(var lifetimeGood in lifetimeGoods) result.Add (lifetimeGood.GetInstance<LifetimeVG>());
		return result.ToArray();
	}

	/// <summary>
	/// Gets the version.
	/// </summary>
	/// <returns>Version.</returns>
	public int GetVersion() {
		return Version;
	}

	/// <summary>
	/// Initialize the store.
	/// </summary>
	void Initialize() {
		if (initialized) return;
		initialized = true;

		userManager = Singleton<GlobalController>.Instance.UserManager;

		itemById = new Dictionary<string, StorePurchasableVirtualItem>();
		string itemSuffix = Singleton<Settings>.Instance.Gold ? "_gold" : string.Empty;
		foreach(var currencyPack in currencyPacks) itemById[currencyPack.ItemId+itemSuffix] = currencyPack;
		foreach(var good in virtualGoods) itemById[good.ItemId+itemSuffix] = good;
		foreach(var lifetimeGood in lifetimeGoods) itemById[lifetimeGood.ItemId+itemSuffix] = lifetimeGood;

		SoomlaStore.Initialize(this);
		SoomlaStore.StartIabServiceInBg();

		StoreEvents.OnBillingNotSupported += OnBillingNotSupported;
		StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;
		StoreEvents.OnItemPurchased += OnItemPurchased;
		StoreEvents.OnMarketItemsRefreshFailed += OnMarketItemsRefreshFailed;
		StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
		StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
	}

	/// <summary>
	/// Raises the billing not supported event.
	/// </summary>
	void OnBillingNotSupported() {
		userManager.OnPurchasedItem(false);
	}

	/// <summary>
	/// Raises the currency balance changed event.
	/// </summary>
	/// <param name="currency">Currency.</param>
	/// <param name="balance">Balance.</param>
	/// <param name="amountAdded">Amount added.</param>
	void OnCurrencyBalanceChanged(VirtualCurrency currency, int balance, int amountAdded) {
	}

	/// <summary>
	/// Raises the hide event.
	/// </summary>
	public void OnHide() {
	}

	/// <summary>
	/// Raises the item purchased event.
	/// </summary>
	/// <param name="item">Item.</param>
	/// <param name="payload">Payload.</param>
	void OnItemPurchased(PurchasableVirtualItem item, string payload) {
		userManager.OnPurchasedItem(true);

		var purchasableItem = itemById[item.ItemId];
		purchasableItem.ProcessPurchase(userManager.CurrentUser);
		userManager.CurrentUser.Inventory.PaidUser = true;

		userManager.SaveData();
	}

	/// <summary>
	/// Raises the market items refresh failed event.
	/// </summary>
	/// <param name="message">Message.</param>
	void OnMarketItemsRefreshFailed(string message) {
		Debug.LogError("OnMarketItemsRefreshFailed: "+message);
	}

	/// <summary>
	/// Raises the market items refresh finished event.
	/// </summary>
	/// <param name="items">Items.</param>
	void OnMarketItemsRefreshFinished(List<MarketItem> items) {
		Debug.Log("OnMarketItemsRefreshFinished: "+items.Count);
		foreach(var item in items)  {
			foreach(var currencyPack in currencyPacks) {
				if (currencyPack.ItemId == item.ProductId) currencyPack.MarketPriceAndCurrency = item.MarketPriceAndCurrency;
			}
			foreach(var lifetimeGood in lifetimeGoods) {
				if (lifetimeGood.ItemId == item.ProductId) lifetimeGood.MarketPriceAndCurrency = item.MarketPriceAndCurrency;
			}
		}
	}

	/// <summary>
	/// Raises the market purchase cancelled event.
	/// </summary>
	/// <param name="item">Item.</param>
	void OnMarketPurchaseCancelled(PurchasableVirtualItem item) {
		userManager.OnPurchasedItem(false);
	}

	/// <summary>
	/// Raises the show event.
	/// </summary>
	public void OnShow() {
	}

	/// <summary>
	/// Raises the unexpected store error event.
	/// </summary>
	/// <param name="error">Error.</param>
	void OnUnexpectedStoreError(int error) {
		Debug.LogWarning("Store.OnUnexpectedStoreError: "+error);
		userManager.OnPurchasedItem(false);
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start() {
		if (!Singleton<Settings>.Instance.EnableSoomla) {
			Debug.LogWarning("Soomla disabled through settings.");
			return;
		}
		this.Initialize();
	}

}
