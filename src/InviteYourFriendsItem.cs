/*
 * One selectable friend row. SetUser shows the friend's name and picture, or waits for a user
 * change when no picture has loaded yet. Unchecking the row clears the Select All toggle of the
 * invite panel.
 */
using UnityEngine;

public class InviteYourFriendsItem : MonoBehaviour {
	
	public UserData User { get; private set; }
	
	public bool Selected {
		get { return checkbox.value; }
		set { checkbox.value = value; }
	}
	
	[SerializeField] private UILabel name;
	[SerializeField] private UITexture picture;
	[SerializeField] private UIToggle checkbox;
	
	private void OnUserChanged(object sender, UserDataChangedArgs args) {
		if(this == null) {
			args.User.UnregisterUserChangedListener(OnUserChanged);
			return;
		}
		
		picture.mainTexture = args.User.Picture;
	}
	
	public void SetUser(UserData user) {
		User = user;
		
		name.text = user.FirstName + " " + user.LastName;
		
		if(user.Picture == null) {
			// Any later change to this user sets the picture from the user's current Picture.
			user.RegisterUserChangedListener(OnUserChanged);
		}
		else {
			picture.mainTexture = user.Picture;
		}
	}

	public void ToggledCheckbox()
	{
		if(!checkbox.value)
		{
			// The Intro scene uses its own invite panel, and every other scene uses the map
			// scene's.
			if(Application.loadedLevelName.Equals("Intro")) {
				IntroSceneController.Instance.InviteFriendsPanel.SelectAll.value = false;
			} else {
				MapSceneController.Instance.InviteFriendsPanel.SelectAll.value = false;
			}
		}
	}
}
