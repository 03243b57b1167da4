/*
 * Defines a category asset, which turns its serialized goods list into a Soomla VirtualCategory
 * holding only the goods' item ids, and an equippable lifetime good that stores a serialized
 * equipping model.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreVirtualCategory : ScriptableObject {
	[SerializeField] string name;

	[SerializeField] List<StoreVirtualGood> goods;

	public Soomla.Store.VirtualCategory GetInstance() {
		var goodsInstances = new List<string>();
		foreach(var good in goods) goodsInstances.Add(good.ItemId);
		var category = new Soomla.Store.VirtualCategory(name, goodsInstances);
		return category;
	}
}

public class StoreEquippableVG : StoreLifetimeVG {

	public enum EquippingModelType {
		None,
		Local,
		Category,
		Global
	};

	[SerializeField] EquippingModelType equippingModel;
}
