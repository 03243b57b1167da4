/*
 * Compares the player with a friend on one level. Show stores the friend and level, and
 * OnBeforeShow fills avatars, names, "#" rankings and level scores for both. The level is then
 * appended to the header. Sharing calls BragOutscoredFriend, and the panel hides only when its
 * callback fires.
 */
using UnityEngine;

public class FriendOutscoredPanel : Panel {	
	#region PRIVATE FIELDS

	private UserManager userManager;

	#endregion
	
	#region SERIALIZED FIELDS
	
	[SerializeField] private UILabel header;
	[SerializeField] private Avatar friendAvatar;
	[SerializeField] private UILabel friendName;
	[SerializeField] private UILabel friendRanking;
	[SerializeField] private UILabel friendScore;
	[SerializeField] private Avatar playerAvatar;
	[SerializeField] private UILabel playerName;
	[SerializeField] private UILabel playerRanking;
	[SerializeField] private UILabel playerScore;
	
	#endregion
	

	#region PRIVATE FIELDS
	
	private UserData friend;
	private int level;
	
	#endregion
	
	#region PRIVATE FIELDS

	private string defaultHeaderText;

	#endregion
	
	#region PRIVATE METHODS
	
	protected override void Initialize() {
		if(Initialized) {
			return;
		}
		
		base.Initialize();

		// The header's scene text is captured once, so each show rebuilds the header from it.
		// Example: "LEVEL" with level 12 always becomes "LEVEL 12", never "LEVEL 12 12".
		defaultHeaderText = header.text;

		GlobalController globalController = GlobalController.Instance;
		userManager = globalController.UserManager;
	}
			
	protected override void OnBeforeShow() {
		Initialize();
		
		// friend and level come from Show(parent, friend, level). A plain Show leaves friend null,
		// and this line throws.
		friendAvatar.SetFace(friend.Picture);
		friendName.text = friend.FirstName;
		friendRanking.text = "#" + userManager.CalculateRanking(friend, level);
		friendScore.text = friend.GetLevelData(level).Score.ToString();
		
		UserData user = userManager.CurrentUser;
		playerAvatar.SetFace(user.Picture);
		playerName.text = user.FirstName;
		playerRanking.text = "#" + userManager.CalculateRanking(user, level);
		playerScore.text = user.GetLevelData(level).Score.ToString();
		
		header.text = defaultHeaderText + " " + level;
	}
	
	#endregion
	
	#region PUBLIC METHODS
	
	void OnBragOutscoredFriend() {
		Hide();
	}
	
	public void OnPressShare() {
		userManager.BragOutscoredFriend(friend, level, OnBragOutscoredFriend);
	}
	
	public void Show(Panel parent, UserData friend, int level) {
		this.friend = friend;
		this.level = level;
		Show(parent);
	}
	
	#endregion

	#region UNITY METHODS
	#endregion
}
