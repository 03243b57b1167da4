/*
 * One row of BoosterPanel. SetItems fills the row's fixed StoreItem slots from the given items, in
 * order, and hides any slot left over. Example: 2 slots and 1 item leave the second slot hidden.
 * The booster panel is looked up on the first SetItems call.
 */
using UnityEngine;

public class BoosterPanelItem : MonoBehaviour
{
	#region SERIALIZED FIELDS

	[SerializeField]
	private StoreItem[] items;

	#endregion

	#region PRIVATE FIELDS

	private BoosterPanel boosterPanel;
	private bool initialized;

	#endregion

	#region PRIVATE METHODS

	private void Initialize()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		boosterPanel = MainSceneController.Instance.BoosterPanel;
	}

	#endregion

	#region PUBLIC METHODS

	public void SetItems(params ParsePurchasableItem[] items)
	{
		Initialize();

		// The loop runs over the slots, not the items, so items beyond the slot count are ignored.
		for (int i = 0; i < this.items.Length; i++)
		{
			StoreItem storeItem = this.items[i];
			if (i < items.Length)
			{
				storeItem.gameObject.SetActive(true);
				storeItem.ParentPanel = boosterPanel;
				storeItem.SetPurchasableItem(items[i], false, false);
			}
			else
			{
				storeItem.gameObject.SetActive(false);
			}
		}
	}

	#endregion
}
