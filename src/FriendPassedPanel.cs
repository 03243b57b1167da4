/*
 * Tells the player they passed a friend on a level. Show stores the friend and level, and
 * OnBeforeShow fills both names and avatars. The header is a localized text plus the level.
 * Sharing calls BragPassedFriend, and the panel hides in its callback.
 */
using UnityEngine;

public class FriendPassedPanel : Panel {
	
	#region SERIALIZED FIELDS
	
	[SerializeField] private UILabel header;
	[SerializeField] private UILabel friendLabel;
	[SerializeField] private Avatar friendAvatar;
	[SerializeField] private UILabel userLabel;
	[SerializeField] private Avatar userAvatar;
	
	#endregion
	
	#region PRIVATE FIELDS
	
	private UserData friend;
	private int level;
	private UserManager userManager;
	
	#endregion
	
	#region PRIVATE METHODS
	
	protected override void Initialize() {
		if(Initialized) {
			return;
		}
		
		base.Initialize();
		
		userManager = GlobalController.Instance.UserManager;
	}
	
	protected override void OnBeforeShow() {
		Initialize();
		
		// Needs friend set by Show(parent, friend, level); otherwise it is null here.
		friendLabel.text = friend.FirstName;
		friendAvatar.SetFace(friend.Picture);
		
		UserData user = userManager.CurrentUser;
		userLabel.text = user.FirstName;
		userAvatar.SetFace(user.Picture);
		
		header.text = Localization.Get("FriendOutscoredPanel.FriendPassed") + " " + level;
	}
	
	#endregion
	
	#region PUBLIC METHODS
	
	void OnBragPassedFriend() {
		Hide();
	}
	
	public void OnPressShare() {
		userManager.BragPassedFriend(friend, level, OnBragPassedFriend);
	}
	
	public void Show(Panel parent, UserData friend, int level) {
		this.friend = friend;
		this.level = level;
		Show(parent);
	}
	
	#endregion
}
