/*
 * One inbox row showing the sender's name and picture, a checkbox that backs Selected, and the
 * notification's localized description. SetNotification resolves the sender through the user
 * manager cached in Awake. When no user is found, it falls back to the reward companion if the
 * sender id matches. If the sender has no picture yet, the row listens for that user's changes and
 * sets the picture when they arrive.
 */
using UnityEngine;

public class MessagePanelItem : MonoBehaviour
{
    [SerializeField] private UILabel name;
    [SerializeField] private UITexture picture;
    [SerializeField] private UIToggle checkbox;
    [SerializeField] private UILabel description;
    
    public event System.EventHandler Toggled;
    
    public UserData User
    {
        get;private set;
    }
    
    public UserNotification Message
    {
        get;private set;
    }
    
    private UserManager userManager;
    
    public bool Selected
    {
        get
        {
            return checkbox.value;
        }
        set
        {
            checkbox.value = value;
        }
    }
    
    private void Awake()
    {
        userManager = Singleton<GlobalController>.Instance.UserManager;
    }
    
    /// <summary>
    /// Forwards checkbox changes to Toggled so the owning panel can update its select-all toggle.
    /// </summary>
    public void OnToggleChanged()
    {
        Toggled.Raise(this);
    }
    
    private void OnUserChanged(object sender, UserDataChangedArgs args)
    {
        // Unity's destroyed-object check: a destroyed row unsubscribes instead of writing to a
        // dead texture.
        if (this == null)
        {
            args.User.UnregisterUserChangedListener(OnUserChanged);
            return;
        }
        
        picture.mainTexture = args.User.Picture;
    }
    
    public void SetNotification(UserNotification notification)
    {
        Message = notification;
        
        UserData user = userManager.GetUserData(Message.SenderId);
        
        if (user != null)
        {
            SetUser(user);
        }
        else
        {
            SetCompanion();
        }
        
        description.text = Message.Type.GetLocalizedDescription();
    }
    
    /// <summary>
    /// When the sender is not the companion either, the name and picture keep the values from the
    /// prefab.
    /// </summary>
    private void SetCompanion()
    {
        WatchRewardManager rewardManager = Singleton<MapSceneController>.Instance.RewardManager;
        
        if(Message.SenderId.Equals(rewardManager.CompanionId))
        {
            name.text = rewardManager.CompanionName;
            picture.mainTexture = rewardManager.CompanionIcon;
        }
    }
    
    private void SetUser(UserData user)
    {
        User = user;
        
        name.text = user.FirstName + " " + user.LastName;
        
        // With no picture yet, the row waits for the user's change event; OnUserChanged fills the
        // picture later.
        if (user.Picture == null)
        {
            user.RegisterUserChangedListener(OnUserChanged);
        }
        else
        {
            picture.mainTexture = user.Picture;
        }
    }
}
