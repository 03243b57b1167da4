/*
 * Lists the serialized boosters two per row and shows the player's gold, updating it when the
 * current user's data changes. OnBeforeShow initializes lazily, then refreshes the gold and
 * rebuilds the rows. Unlock records boosters as forcefully unlocked, and IsForcefullyUnlocked
 * reports them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoosterPanel : Panel
{
	#region SERIALIZED FIELDS

	[SerializeField]
	private UILabel gold;
	[LocalizationKey]
	[SerializeField]
	private string goldLabelKey;
	[SerializeField]
	private BoosterPanelItem itemPrefab;
	[SerializeField]
	private UIScrollView scrollView;
	[SerializeField]
	private UIGrid grid;
	[SerializeField]
	private ParsePurchasableItem[] purchasableItems;
	
	#endregion
	
	#region PRIVATE FIELDS
	
	private List<ParsePurchasableItem> forcefullyUnlocked;
	private string goldText;
	private UserManager userManager;
	#endregion
	
	#region PUBLIC METHODS

	/// <summary>
	/// forcefullyUnlocked is null until Initialize runs, so calling this earlier throws.
	/// </summary>
	public bool IsForcefullyUnlocked(ParsePurchasableItem item)
	{
		return forcefullyUnlocked.Contains(item);
	}

	protected override void OnActivate()
	{
		base.OnActivate();
		grid.Reposition();
		scrollView.transform.SetLocalY(0);
	}

	protected override void OnBeforeHide()
	{
		base.OnBeforeHide();
		SoundManager.Instance.Play(AudioType.PanelClose);
	}

	protected override void OnBeforeShow()
	{
		base.OnBeforeShow();

		SetScrollbar(scrollView);
		
		Initialize();
		
		UpdateGold();
		UpdateItems();
		
		SoundManager.Instance.Play(AudioType.PanelOpen);
	}

	public void Unlock(Booster booster)
	{
		foreach (var purchasableItem in purchasableItems)
		{
			if (purchasableItem.Type == booster.BoosterType)
			{
				// Every item whose Type matches is added, and repeat calls add duplicates.
				// Contains still answers true.
				forcefullyUnlocked.Add(purchasableItem);
			}
		}
	}

	#endregion
	
	#region PRIVATE METHODS

	protected override void Initialize() {
		if(Initialized) {
			return;
		}
		base.Initialize();
		
		userManager = GlobalController.Instance.UserManager;
		// Listens only to the user that is current at initialization.
		userManager.CurrentUser.RegisterUserChangedListener(OnUserDataChanged);
		
		forcefullyUnlocked = new List<ParsePurchasableItem>();
		
		OnLocalize();
	}

	private void OnEnable() {
		if (Initialized) {
			OnLocalize();
		}
	}
	
	private void OnLocalize() {
		goldText = Localization.Get(goldLabelKey);
		
		if (Initialized) {
			UpdateGold();
		}
	}

	private void OnUserDataChanged(object sender, UserDataChangedArgs args) {
		// Unity's overloaded == reports a destroyed object as null. A destroyed panel thus
		// unregisters itself on the next event instead of writing to a dead label.
		if (this == null) {
			args.User.UnregisterUserChangedListener(OnUserDataChanged);
			return;
		}
		UpdateGold();
	}

	private void UpdateGold() 
	{
		// goldText is used as a format string, with the gold amount as {0}.
		gold.text = string.Format(goldText, userManager.CurrentUser.Inventory.Gold);
	}

	private void UpdateItems()
	{
		grid.transform.DestroyChildren(true);

		// Each row holds up to two items.
		for (int i = 0; i < purchasableItems.Length; i += 2)
		{
			var item = Instantiate(itemPrefab);
			item.transform.parent = grid.transform;
			item.transform.position = Vector3.zero;
			item.transform.localScale = itemPrefab.transform.localScale;
			
			if (i + 1 < purchasableItems.Length)
			{
				item.SetItems(purchasableItems[i], purchasableItems[i + 1]);
			}
			else
			{
				item.SetItems(purchasableItems[i]);
			}
		}
	}
	
	#endregion
}
