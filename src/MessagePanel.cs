/*
 * Inbox panel that lists the current user's notifications as selectable rows and keeps a
 * select-all toggle in step with the individual checkboxes. Each show rebuilds the list from the
 * user's notifications and switches between the online and offline layouts. Accepting handles
 * every selected message: heart gifts add a life, heart requests are answered together with one
 * heart gift notification, and special gifts are stored through the reward manager. It then runs
 * the optional callback, signals the user change and hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessagePanel : Panel
{
    private ConnectingFacebookPanel connectingPanel;
    private InviteYourFriendsPanel inviteFriendsPanel;
    private UserManager userManager;
    
    [SerializeField] private WatchRewardManager rewardManager;
    
    public WatchRewardManager RewardManager
    {
        get { return rewardManager; }
    }
    
    [SerializeField] private UILabel messageCountLabel;
    [SerializeField] private GameObject withMessages;
    [SerializeField] private GameObject withoutMessages;
    [SerializeField] private UIGrid messageList;
    [SerializeField] private MessagePanelItem listItemPrefab;
    [SerializeField] private GameObject online;
    [SerializeField] private GameObject offline;
    
    /// <summary>
    /// Mirrors the item objects under messageList; UpdateMessages clears and refills both together.
    /// </summary>
    private List<MessagePanelItem> items;
    
    // Delegate to handle Panel's acceptance
    private System.Action acceptCallback;

    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private UIToggle allToggle;
    
    protected override void Initialize()
    {
        if (Initialized) { return; }
        
        base.Initialize();
        
        items = new List<MessagePanelItem>();
        
        MapSceneController controller = Singleton<MapSceneController>.Instance;
        connectingPanel = controller.ConnectingFacebookPanel;
        inviteFriendsPanel = controller.InviteFriendsPanel;
        
        GlobalController globalController = Singleton<GlobalController>.Instance;
        userManager = globalController.UserManager;
    }
    
    /// <summary>
    /// Each activation repositions the grid and snaps the scroll view back to a local y of 0.
    /// </summary>
    protected override void OnActivate()
    {
        base.OnActivate();
        
        messageList.Reposition();
        scrollView.transform.SetLocalY(0);
    }
    
    /// <summary>
    /// Only selected items are handled, and each selected message is accepted first. The heart
    /// checks are exclusive of each other, but the special-gift check runs independently of them.
    /// </summary>
    public void OnAccept()
    {
        UserData user = userManager.CurrentUser;
        
        List<string> invitedFriends = new List<string>();
        
        foreach (MessagePanelItem messageItem in items)
        {
            if (messageItem.Selected)
            {
                messageItem.Message.Accept();
                
                if (messageItem.Message.Type == UserNotificationType.HeartGift)
                {
                    user.LifeData.AddLife(false, true);
                }
                else if (messageItem.Message.Type == UserNotificationType.HeartRequest)
                {
                    invitedFriends.Add(messageItem.User.Id);
                }

                if (messageItem.Message.Type.IsSpecialGift())
                {
                    RewardManager.SaveReward(messageItem.Message);
                }
            }
        }
        
        // All heart requests collected above are answered with one notification sent to every
        // requester at once.
        if (invitedFriends.Count > 0)
        {
            userManager.SendNotification(invitedFriends.ToArray(), UserNotificationType.HeartGift, UserNotificationType.HeartGift.GetLocalizedDescription());
        }

        // The callback runs after every message is handled and before the user-changed signal and
        // Hide.
        if(acceptCallback != null) acceptCallback();

        user.OnUserChanged();
        
        Hide();
    }
    
    protected override void OnBeforeHide()
    {
        base.OnBeforeHide();
        
        Singleton<SoundManager>.Instance.Play(AudioType.PanelClose);
    }
    
    protected override void OnBeforeShow()
    {
        // UpdateMessages needs the items list and the user manager, so Initialize runs first; it
        // does nothing after its first call.
        Initialize();
        
        UpdateMessages();
        
        bool offline = userManager.CurrentUser.Offline;
        
        this.offline.SetActive(offline);
        online.SetActive(!offline);
        
        Singleton<SoundManager>.Instance.Play(AudioType.PanelOpen);
    }
    
    /// <summary>
    /// The select-all toggle ends up on only when every item is selected. With no items the loop
    /// never runs, so it is set on.
    /// </summary>
    private void OnMessageSelectToggled(object sender, System.EventArgs args)
    {
        bool all = true;
        
        foreach (MessagePanelItem item in items)
        {
            if (!item.Selected)
            {
                all = false;
                break;
            }
        }
        
        this.allToggle.value = all;
    }
    
    /// <summary>
    /// Offline users are sent to the connect panel. Online users get the invite panel, parented to
    /// this panel's Parent rather than to this panel.
    /// </summary>
    public void OnPressInvite()
    {
        if (userManager.CurrentUser.Offline)
        {
            connectingPanel.Show(this, true);
        }
        else
        {
            inviteFriendsPanel.Show(Parent);
        }
    }
    
    public void OnSelectAll()
    {
        bool all = allToggle.value;
        
        foreach (MessagePanelItem item in items)
        {
            item.Selected = all;
        }
    }
    
    /// <summary>
    /// Display the Message Panel specifing a callback function that will be invoked
    /// when user accepts the message panel.
    /// </summary>
    /// <param name="parent">Parent.</param>
    /// <param name="callback">Callback.</param>
    public void Show(Panel parent, System.Action callback)
    {
        // The callback is stored after Show returns; only OnAccept reads it.
        this.Show(parent);
        this.acceptCallback = callback;
    }
    
    /// <summary>
    /// Destroys the existing rows and creates one row per notification, subscribing to each row's
    /// Toggled event. The count label and the with/without-messages sections follow the
    /// notification count.
    /// </summary>
    private void UpdateMessages()
    {
        items.Clear();
        
        Transform listTransform = messageList.transform;
        listTransform.DestroyChildren();
        
        UserData user = userManager.CurrentUser;
        
        List<UserNotification> messages = user.UserNotifications;

        foreach (UserNotification message in messages)
        {
            MessagePanelItem item = Instantiate(listItemPrefab);
            item.transform.parent = listTransform;
            item.transform.position = Vector3.zero;
            item.transform.localScale = Vector3.one;
            
            item.SetNotification(message);
            
            // Add event listeners so we can update the 
            // "Toggle all" checkbox.
            item.Toggled += OnMessageSelectToggled;
            
            items.Add(item);
        }
        
        messageCountLabel.text = string.Format(Localization.Get("MessagePanel.MessageCount"), items.Count);
        
        withMessages.SetActive(messages.Count > 0);
        withoutMessages.SetActive(messages.Count <= 0);
    }
}
