/*
 * Shows a scrollable list of friends that the player can tick and invite, with an optional minimum
 * number of selections. A caller opens it through one of the Show overloads. Each overload stores
 * the minimum, and the second also stores a Facebook callback and a receiver object name.
 * OnBeforeShow sets the header and rebuilds the rows through UpdateList. OnAccept gathers the
 * ticked rows and keeps the panel open while fewer than the minimum are selected; otherwise it
 * hands the selection and stored callback to UserManager.InviteFriends. After hiding, the
 * invitable friend list is refreshed through the Facebook wrapper.
 */
using System.Collections.Generic;
using UnityEngine;

public class InviteYourFriendsPanel : Panel
{
    [SerializeField]
    private UIGrid friendsList;

    [SerializeField]
    private InviteYourFriendsItem listItemPrefab;

    /// <summary>
    /// Rows currently in the grid, in the order GetFriends returned them; created in Initialize and
    /// rebuilt by UpdateList.
    /// </summary>
    private List<InviteYourFriendsItem> items;

    private UserManager userManager;

    [SerializeField]
    private UILabel header;

    [SerializeField]
    private UIScrollView scrollView;

    [SerializeField]
    private UIButton acceptButton;

    [SerializeField]
    private UIToggle selectAll;

    /// <summary>
    /// Required number of ticked friends; zero or less means no minimum, so any selection,
    /// including none, is accepted and the header omits the count.
    /// </summary>
    private int minimum;

    private string acceptCallbackObjectName = string.Empty;

    private Facebook.FacebookDelegate acceptCallback;

    private readonly string titleWithoutMinimum = "INVITE YOUR FRIENDS";

    private readonly string titleWithMinimum = "INVITE {0} FRIENDS";

    public InviteYourFriendsPanel()
    {
    }

    public UIToggle SelectAll
    {
        get
        {
            return this.selectAll;
        }
        set
        {
            this.selectAll = value;
        }
    }

    protected override void Initialize()
    {
        if (base.Initialized)
        {
            return;
        }
        base.Initialize();
        this.items = new List<InviteYourFriendsItem>();
        this.userManager = Singleton<GlobalController>.Instance.UserManager;
    }

    public void OnAccept()
    {
        Utils.WebLog();
        List<UserData> selectedFriends = new List<UserData>();
        foreach (InviteYourFriendsItem item in this.items)
        {
            if (!item.Selected)
            {
                continue;
            }
            selectedFriends.Add(item.User);
        }
        Utils.WebLog(this.minimum, selectedFriends.Count);
        // With minimum 3 and two friends ticked, the method returns here and the panel stays open;
        // with minimum 0 it always falls through.
        if (this.minimum > 0 && selectedFriends.Count < this.minimum)
        {
            return;
        }
        // With nothing ticked and no minimum, no invite is sent but the panel still hides. The
        // callback is cleared after use, so a later accept does not pass it again.
        if (selectedFriends.Count > 0)
        {
            this.userManager.InviteFriends(selectedFriends.ToArray(), this.acceptCallback, this.acceptCallbackObjectName);
            this.acceptCallback = null;
        }
        this.Hide();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        this.friendsList.Reposition();
        this.scrollView.transform.SetLocalY(0f);
    }

    protected override void OnAfterHide()
    {
        base.OnAfterHide();
        this.userManager.FacebookWrapper.RefreshInvitableFriends();
    }

    protected override void OnBeforeShow()
    {
        this.Initialize();
        base.SetScrollbar(this.scrollView);
        if (this.minimum <= 0)
        {
            this.header.text = this.titleWithoutMinimum;
        }
        else
        {
            this.header.text = string.Format(this.titleWithMinimum, this.minimum);
        }
        this.UpdateList();
    }

    public void OnSelectAll()
    {
        // Copies the select-all toggle's current state onto every row.
        bool value = this.selectAll.value;
        foreach (InviteYourFriendsItem item in this.items)
        {
            item.Selected = value;
        }
    }

    public void Show(int minimum)
    {
        this.minimum = minimum;
        this.Show();
        // This overload drops any callback left from an earlier call, so accepting here invites
        // without a callback.
        this.acceptCallback = null;
    }

    public void Show(Panel parent, int minimum, Facebook.FacebookDelegate callback, string callbackObjectName)
    {
        this.minimum = minimum;
        // Unlike the other overload, the callback and receiver name are kept for OnAccept to pass
        // on.
        this.Show(parent);
        this.acceptCallback = callback;
        this.acceptCallbackObjectName = callbackObjectName;
    }

    public void UpdateList()
    {
        // Fetches the friend list with the arguments true and 25.
        List<UserData> friends = this.userManager.GetFriends(true, 25);
        // Old rows are cleared from the list and their objects destroyed before new ones are made,
        // so repeated shows do not stack duplicate rows.
        this.items.Clear();
        Transform friendsListTransform = this.friendsList.transform;
        friendsListTransform.DestroyChildren(true);
        foreach (UserData friend in friends)
        {
            InviteYourFriendsItem inviteYourFriendsItem = UnityEngine.Object.Instantiate(this.listItemPrefab);
            inviteYourFriendsItem.transform.parent = friendsListTransform;
            // New rows start at the origin with unit scale; the grid's Reposition call in
            // OnActivate lays them out.
            inviteYourFriendsItem.transform.position = Vector3.zero;
            inviteYourFriendsItem.transform.localScale = Vector3.one;
            inviteYourFriendsItem.SetUser(friend);
            this.items.Add(inviteYourFriendsItem);
        }
        // The accept button is enabled only when enough friends exist to meet the minimum; minimum
        // 3 with 2 friends disables it, and minimum 0 always enables it.
        this.acceptButton.isEnabled = friends.Count >= this.minimum;
    }
}
