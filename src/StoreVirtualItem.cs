/*
 * Abstract serialized base that gives each store asset a name, a description and an item id, all
 * read-only from outside the asset.
 */
using UnityEngine;
using Soomla.Store;

public abstract class StoreVirtualItem : ScriptableObject {

	[SerializeField] string name;
	public string Name { get { return name; } }
	[SerializeField] string description;
	public string Description { get { return description; } }

	[SerializeField] string itemId;
	public string ItemId { get { return itemId; } }

}
