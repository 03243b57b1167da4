/*
 * A gold shop showing the current user's gold and one row per serialized gold pack. Initialize
 * listens to the current user and to user switches. On a switch it refreshes the label and starts
 * listening to the new user. OnBeforeShow initializes lazily, refreshes the gold and rebuilds the
 * rows. OnActivate lays out the grid and resets the scroll view.
 */
using UnityEngine;

public class GoldPanel : Panel {

	#region SERIALIZED FIELDS

	[SerializeField] private UILabel gold;
	[LocalizationKey]
	[SerializeField] private string goldLabelKey;
	[SerializeField] private UIGrid grid;
	[SerializeField] private GoldPanelItem itemPrefab;
	[SerializeField] private GoldItem[] goldPacks;
	[SerializeField] private UIScrollView scrollView;

	#endregion
	
	#region PRIVATE FIELDS
	
	private string goldText;
	private UserManager userManager;
	
	#endregion
	
	#region PRIVATE METHODS
	
	protected override void Initialize() {
		if(Initialized) {
			return;
		}
		
		base.Initialize();
		
		userManager = GlobalController.Instance.UserManager;
		userManager.RegisterCurrentUserChangedListener(OnCurrentUserChanged);
		userManager.CurrentUser.RegisterUserChangedListener(OnUserDataChanged);
		
		OnLocalize();
	}
	
	protected override void OnActivate() {
		grid.Reposition();
		scrollView.ResetPosition();
	}
	
	protected override void OnBeforeHide() {
		base.OnBeforeHide();
		SoundManager.Instance.Play(AudioType.PanelClose);
	}
	
	protected override void OnBeforeShow() {
		base.OnBeforeShow();
		
		SetScrollbar(scrollView);
		
		Initialize();
		
		UpdateGold();
		UpdateItems();
		
		SoundManager.Instance.Play(AudioType.PanelOpen);
	}
	
	private void OnCurrentUserChanged(object sender, UserDataChangedArgs args) {
		// Refreshes the label for the new user, then listens to that user so its later changes
		// also update the label.
		OnUserDataChanged(sender, args);
		args.User.RegisterUserChangedListener(OnUserDataChanged);
	}
	
	private void OnEnable() {
		if (Initialized) {
			OnLocalize();
		}
	}
	
	/// <summary>
	/// Re-reads the localized format. The label is refreshed only after initialization, since
	/// userManager is unset before that.
	/// </summary>
	private void OnLocalize() {
		goldText = Localization.Get(goldLabelKey);
		
		if (Initialized) {
			UpdateGold();
		}
	}
	
	private void OnUserDataChanged(object sender, UserDataChangedArgs args) {
		// A destroyed panel compares equal to null under Unity's ==, so it unregisters itself
		// instead of touching its label.
		if (this == null) {
			args.User.UnregisterUserChangedListener(OnUserDataChanged);
			return;
		}
		UpdateGold();
	}
	
	private void UpdateGold() {
		gold.text = string.Format(goldText, userManager.CurrentUser.Inventory.Gold);
	}

	private void UpdateItems()
	{
		// Destroy all children
		grid.transform.DestroyChildren(true);

		// One row per gold pack, in array order, rebuilt on every show.
		foreach (var storeItem in goldPacks)
		{
			// Create a new item in the grid
			var item = Instantiate(itemPrefab);
			item.transform.parent = grid.transform;
			item.transform.position = Vector3.zero;
			item.transform.localScale = itemPrefab.transform.localScale;
			
			item.Initialize(storeItem);
		}
	}
	#endregion
}
