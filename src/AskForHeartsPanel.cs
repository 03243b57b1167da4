/*
 * Lets the player pick friends to ask for hearts. Each show rebuilds a checklist of requestable
 * friends, and accepting notifies the selected ones. OnBeforeShow initializes lazily, sets the
 * header from minimum and calls UpdateList. OnActivate then lays out the grid and scrolls back to
 * the top. The items list is the state shared by UpdateList, OnAccept and OnSelectAll.
 */
using UnityEngine;
using System.Collections.Generic;

public class AskForHeartsPanel : Panel {
	
	#region SERIALIZED FIELDS
	
	[SerializeField] private UIGrid friendsList;
	[SerializeField] private InviteYourFriendsItem listItemPrefab;
	[SerializeField] private UILabel header;
	[SerializeField] private UIScrollView scrollView;
	
	#endregion
	
	#region PRIVATE FIELDS
	
	private List<InviteYourFriendsItem> items;
	private int minimum;
	private UserManager userManager;
	
	private readonly string titleWithoutMinimum = "ASK FOR HEARTS";
	private readonly string titleWithMinimum = "ASK FOR HEARTS";
	
	#endregion
	
	#region PRIVATE METHODS
	
	protected override void Initialize() {
		if(Initialized) {
			return;
		}
		
		base.Initialize();
		
		items = new List<InviteYourFriendsItem>();
		 
		userManager = GlobalController.Instance.UserManager;
	}
	
	#endregion
	
	#region PUBLIC METHODS
		
	public void OnAccept() {
		// Request heart from friends.
		List<string> toBeNotified = new List<string>();
		// Each selected friend gets a push at once, while their ids are gathered for one batched
		// notification below.
		foreach(InviteYourFriendsItem item in items) {
			if(item.Selected) {
				toBeNotified.Add(item.User.Id);
				GlobalController.Instance.NotificationManager.SendPush(PushType.RequestHeart, item.User);
			}
		}
		
		// Send request notifications, if more than 0 friends is selected.
		if(toBeNotified.Count > 0) {
			userManager.SendNotification(toBeNotified.ToArray(), UserNotificationType.HeartRequest, Localization.Get("MessagePanel.AskedHeartMessage"));
		}
		
		Hide();
	}
	
	protected override void OnActivate() {
		base.OnActivate();
		friendsList.Reposition();
		scrollView.transform.SetLocalY(0);
	}
	
	protected override void OnBeforeShow() {
		Initialize();
		
		SetScrollbar(scrollView);
		
		if(minimum > 0) {
			header.text = string.Format(titleWithMinimum, minimum);
		}
		else {
			header.text = titleWithoutMinimum;
		}
		
		UpdateList();
	}
	
	/// <summary>
	/// A select all event.
	/// </summary>
	public void OnSelectAll() {
		// Find current from all toggles, because OnChange event is triggered for all toggles.
		bool value = UIToggle.current.value;
		
		foreach(InviteYourFriendsItem item in items) {
			item.Selected = value;
		}
	}
	
	/// <summary>
	/// minimum is stored before Show, because OnBeforeShow reads it to pick the header.
	/// </summary>
	public void Show(int minimum) {
		this.minimum = minimum;
		Show();
	}
	
	public void Show(Panel parent, int minimum, Facebook.FacebookDelegate callback) {
		this.minimum = minimum;
		Show(parent); 
	}
	
	/// <summary>
	/// Updates the list/grid of friends.
	/// </summary>
	public void UpdateList() {
		List<UserData> friends = userManager.GetFriends(false, 100);
		
		// Clears the list and destroys the old rows before rebuilding, so rows and selections from
		// an earlier show don't linger.
		items.Clear();
		Transform friendsListTransform = friendsList.transform;
		friendsListTransform.DestroyChildren(true);
		foreach(UserData friend in friends) {
			// Only friends that pass IsRequestable get a row.
			if(userManager.IsRequestable(friend)) {
				// Create list item.
				InviteYourFriendsItem item = Instantiate(listItemPrefab);
				item.transform.parent = friendsListTransform;
				item.transform.position = Vector3.zero;
				item.transform.localScale = Vector3.one;
				item.SetUser(friend);
				
				items.Add(item);
			}
		}
	}
	
	#endregion
}
