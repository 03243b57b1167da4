/*
 * Shows a purchasable item's sprite, title and description. SetItem also keeps the item in Item,
 * which subclasses can read.
 */
using UnityEngine;

public class BoosterUnlockedPanel : Panel
{
	#region SERIALIZED FIELDS

	[SerializeField]
	private UISprite sprite;
	[SerializeField]
	private UILabel title;
	[SerializeField]
	private UILabel description;

	#endregion

	#region PROPERTIES

	protected ParsePurchasableItem Item { get; private set; }

	#endregion

	#region PUBLIC METHODS

	public void SetItem(ParsePurchasableItem item)
	{
		Item = item;
		sprite.spriteName = item.SpriteName;
		title.text = item.Title;
		description.text = item.Description;
	}

	#endregion
}
