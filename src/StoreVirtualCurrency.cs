/*
 * Builds a new Soomla VirtualCurrency from this asset's name, description and id on each call.
 */
using UnityEngine;

public class StoreVirtualCurrency : StoreVirtualItem {

	public Soomla.Store.VirtualCurrency GetInstance() { 
		var virtualCurrency = new Soomla.Store.VirtualCurrency(this.Name, this.Description, this.ItemId); 
		return virtualCurrency;
	}
}
