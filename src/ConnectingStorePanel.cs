using UnityEngine;

public class ConnectingStorePanel : Panel {
	
	#region PRIVATE FIELDS
	
	private ConnectionFailedPanel connectionFailedPanel;
	private StoreVirtualCurrencyPack currencyPack;
	private UserManager userManager;
	
	#endregion
	
	#region PRIVATE METHODS
	
	
	protected override void Initialize() {
		if(Initialized) {
			return;
		}
		
		base.Initialize();
		
		GlobalController globalController = GlobalController.Instance;
		connectionFailedPanel = globalController.ConnectionFailedPanel;
		userManager = globalController.UserManager;
	}
	
	protected override void OnAfterShow() {
		base.OnAfterShow();
		
		userManager.RegisterPurchasedItemListener(OnPurchasedItem);
		userManager.Buy(currencyPack);
	}
	
	#endregion
	
	#region PUBLIC METHODS
	
	/// <summary>
	/// Called when the user pressed the cancel button.
	/// </summary>
	public void OnPressCancel() {
		
	}
	
	private void OnPurchasedItem(object sender, PurchasedItemArgs args) {
		userManager.UnregisterPurchasedItemListener(OnPurchasedItem);
		
		if(args.Success) {
			Hide();
		}
		else {
			connectionFailedPanel.Show(Parent, ConnectionFailedPanel.Store);
		}
	}
	
	/// <summary>
	/// Shows this panel and notifies userManager with specified parameters.
	/// </summary>
	/// <param name="parent">The parent of this panel.</param>
	/// <param name="currencyPack">The currencyPack argument for UserManager.</param>
	public void Show(Panel parent, StoreVirtualCurrencyPack currencyPack) { 
		this.currencyPack = currencyPack;
		
		Show(parent);
	}
	
	#endregion
}
