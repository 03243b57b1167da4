/*
 * Shown when the player reaches a blocked level, offering three ways to unlock it: paying gold,
 * inviting friends or the reward pane. Show records the level and switches between the online and
 * offline layouts. Online players who press invite get the invite panel with a minimum of three
 * friends and this panel as the callback target; offline players get the connecting panel. Each
 * successful path ends in Unlock, which unlocks the level, refreshes the map blockers, moves to
 * the level and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelBlockedPanel : Panel
{
    private ConnectingFacebookPanel connectingPanel;

    private GoldPanel goldPanel;

    private InviteYourFriendsPanel inviteFriendsPanel;

    private ActualMap map;

    private UserManager userManager;

    [SerializeField]
    private Avatar[] avatars;

    [SerializeField]
    private GameObject offline;

    [SerializeField]
    private GameObject online;

    [SerializeField]
    private UILabel inviteFriendsLabel;

    /// <summary>
    /// Gold price of unlocking, editable in the inspector; defaults to 8.
    /// </summary>
    [SerializeField]
    private int cost = 8;

    [SerializeField]
    private RewardPane rewardPane;

    private int level;

    public LevelBlockedPanel()
    {
    }

    protected override void Initialize()
    {
        if (base.Initialized)
        {
            return;
        }
        base.Initialize();
        GlobalController instance = Singleton<GlobalController>.Instance;
        this.goldPanel = instance.GoldPanel;
        this.userManager = instance.UserManager;
        MapSceneController mapSceneController = Singleton<MapSceneController>.Instance;
        this.connectingPanel = mapSceneController.ConnectingFacebookPanel;
        this.inviteFriendsPanel = mapSceneController.InviteFriendsPanel;
        this.map = mapSceneController.Map;
        this.rewardPane.Initialize(this);
    }

    protected override void OnBeforeShow()
    {
        // The invite label shows the same count of three that OnPressInvite requires.
        this.inviteFriendsLabel.text = string.Format(Localization.Get("LevelBlockedPanel.InviteFriends"), 3);
        this.rewardPane.OnBeforeShow();
    }

    public void OnInvitedFriends(string result)
    {
        bool invited = true;
        // A null or empty result counts as no invitation, and a response containing cancelled or
        // error_code also counts as failure; any other response unlocks the level.
        if (result == null || result == string.Empty)
        {
            invited = false;
        }
        else
        {
            Dictionary<string, object> response = Facebook.MiniJSON.Json.Deserialize(result) as Dictionary<string, object>;
            if (response.ContainsKey("cancelled") || response.ContainsKey("error_code"))
            {
                invited = false;
            }
        }
        if (invited)
        {
            this.Unlock();
        }
    }

    /// <summary>
    /// Overload matching the Facebook delegate; it forwards the response text to the string
    /// handler.
    /// </summary>
    private void OnInvitedFriends(FBResult result)
    {
        this.OnInvitedFriends(result.Text);
    }

    public void OnPressBuy()
    {
        UserInventory inventory = this.userManager.CurrentUser.Inventory;
        // With 5 gold and a cost of 8 the gold panel opens and nothing is charged; with 10 gold
        // the cost is deducted, leaving 2, and the level unlocks.
        if (inventory.Gold < this.cost)
        {
            this.goldPanel.Show(this);
            return;
        }
        inventory.Gold -= this.cost;
        this.Unlock();
    }

    public void OnPressInvite()
    {
        if (!this.userManager.CurrentUser.Offline)
        {
            // The panel's own object name is passed as the receiver name alongside the delegate.
            this.inviteFriendsPanel.Show(this, 3, this.OnInvitedFriends, base.name);
            return;
        }
        this.connectingPanel.Show(this, true);
    }

    public void Show(Panel parent, int level)
    {
        this.level = level;
        bool offline = this.userManager.CurrentUser.Offline;
        this.online.SetActive(!offline);
        this.offline.SetActive(offline);
        this.Show(parent);
    }

    public void Unlock()
    {
        this.userManager.UnlockLevel(this.level);
        this.map.UpdateBlockers();
        this.map.MoveToLevel(this.level, false, true);
        this.Hide();
    }
}
