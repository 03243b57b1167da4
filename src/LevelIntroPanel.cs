/*
 * Pre-level map panel that shows the chosen level's number, target score, star progress, the
 * player's gold, and a list of friends ranked by their score on that level. It also starts the
 * level when Play is pressed. OnBeforeShow initializes once, reads the current level, rebuilds the
 * list and the stock, and resets the stars; OnAfterShow then fills the stars one per frame in a
 * coroutine. A user-data listener keeps the gold and store stock current. Play opens the
 * out-of-hearts panel instead when the user has no lives left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LevelIntroPanel : Panel
{
    public static LevelData CurrentLevelData { get; private set; }
    
    private int level;
    private LevelData levelData;

    [SerializeField] private UILabel headerLabel;   
    [SerializeField] private UILabel targetScoreLabel;
    [SerializeField] private UISprite[] stars;
    [SerializeField] private UILabel goldLabel;
    [SerializeField] private UIGrid friendsList;
    [SerializeField] private UIScrollView scrollView;
    [SerializeField] private LevelIntroItem listItemPrefab;
    [SerializeField] private UISprite missionIcon;
    
    private List<LevelIntroItem> items;
    private StoreItem[] storeItems;
    private ConnectingFacebookPanel connectingPanel;
    private GlobalController globalController;
    private GoldPanel goldPanel;
    private LevelManager levelManager;
    private Intro introScreen;
    private InviteYourFriendsPanel inviteFriendsPanel;
    private OutOfHeartsPanel outOfHeartsPanel;
    private Tutorial tutorialPanel;
    private UserManager userManager;
    
    // Offline login GameObjects
    [SerializeField] private GameObject isOffline;
    [SerializeField] private LevelIntroItem offlineItem;
    [SerializeField] private GameObject isOnline;
    [SerializeField] private GameObject onlineItem;
    
    /// <summary>
    /// Set once a level load starts, and nothing in this class clears it, so further Play presses
    /// on this instance are ignored.
    /// </summary>
    private bool pressedPlay;
    
    /// <summary>
    /// Shifts the friends grid horizontally so the online item lines up with the scroll panel's
    /// left clip edge, plus a fixed 215 units. Both points are converted into the grid's local
    /// space first so the offset can be added to its local x. For example, an edge at -300 and an
    /// item at 100 move the grid by -400 + 215 = -185.
    /// </summary>
    private void CenterScrollView()
    {
        Vector3 currentCenter = onlineItem.transform.position;

        // Find panel's corners in world coordinates.
        UIPanel panel = scrollView.GetComponent<UIPanel>();
        Vector3 panelLeftmostCorner = panel.worldCorners[0];

        // Convert them into the friend list's coordinate space
        currentCenter = friendsList.transform.InverseTransformPoint(currentCenter);
        panelLeftmostCorner = friendsList.transform.InverseTransformPoint(panelLeftmostCorner);
            
        float offset = panelLeftmostCorner.x - currentCenter.x;
        friendsList.transform.SetLocalX(friendsList.transform.localPosition.x + offset + 215f);
    }
    
    /// <summary>
    /// Star i is lit when the stored score for this level reaches StarTargets[i]. Yielding once per
    /// star reveals the stars one frame apart. For example, with targets 1000, 2000 and 3000 and a
    /// score of 2500, the first two stars light.
    /// </summary>
    private IEnumerator FillStars()
    {
        for (int i = 0; i < stars.Length; i++)
        {
            Color color = stars[i].color;
            
            if (userManager.CurrentUser.GetLevelData(level).Score >= levelData.StarTargets[i])
            {
                stars[i].spriteName = "Star";
                color.a = 1;
            }
            else
            {
                stars[i].spriteName = "Star_Carved";
                color.a = 0.65f;
            }

            stars[i].color = color;
            
            yield return null;
        }
    }
    
    protected override void Initialize()
    {
        if (Initialized) { return; }
        
        base.Initialize();
        
        // Runs only inside the one-time Initialize, because each call multiplies the clip width
        // again.
        ResizeScrollView();
        
        items = new List<LevelIntroItem>();
        
        storeItems = GetComponentsInChildren<StoreItem>(true);

        MapSceneController controller = Singleton<MapSceneController>.Instance;
        connectingPanel = controller.ConnectingFacebookPanel;
        outOfHeartsPanel = controller.OutOfHeartsPanel;
        tutorialPanel = controller.TutorialPanel;
        goldPanel = controller.GoldPanel;
        globalController = Singleton<GlobalController>.Instance;
        levelManager = globalController.LevelManager;
        userManager = globalController.UserManager;
        
        // Registered once. The handler removes itself if the panel has been destroyed.
        userManager.CurrentUser.RegisterUserChangedListener(OnUserDataChanged);
    }
    
    protected override void OnActivate()
    {
        base.OnActivate();
    }
    
    protected override void OnAfterShow()
    {
        base.OnAfterShow();
        
        // Make the grid active before resetting position,
        // which causes the gameobject to be deactivated 
        // and so not use full size when repositioning.
        scrollView.gameObject.SetActive(true);
        friendsList.Reposition();
        scrollView.ResetPosition();
        
        // Called after the scroll view is re-enabled; ResetStars in OnBeforeShow has already
        // blanked every star.
        StartCoroutine(FillStars());
    }
    
    protected override void OnBeforeHide()
    {
        base.OnBeforeHide();
        
        Singleton<SoundManager>.Instance.Play(AudioType.PanelClose);
    }
    
    protected override void OnBeforeShow()
    {
        Initialize();
        
        // Update the current level to the current panel
        level = Singleton<GlobalController>.Instance.CurrentLevel;
        
        inviteFriendsPanel = Singleton<MapSceneController>.Instance.InviteFriendsPanel;
        
        // levelData has to be loaded before UpdateList, the target score and UpdateTutorialIcon,
        // all of which read it or the level number.
        levelData = levelManager.GetLevel(level);
        
        UpdateList();
        UpdateStock();
        
        // Shows the player's best score, or the lowest star target when that is higher. For
        // example, a best of 800 with a lowest target of 1000 shows 1000, and a best of 2500 shows
        // 2500.
        int targetScore = Mathf.Max(userManager.CurrentUser.GetLevelData(level).Score, levelData.StarTargets.Min());
        
        targetScoreLabel.text = targetScore.ToString();
        
        if (headerLabel)
        {
            headerLabel.text = string.Format(Localization.Get("LevelX"), level).ToUpper();
        }

        UpdateTutorialIcon();
        ResetStars();
        
        Singleton<SoundManager>.Instance.Play(AudioType.PanelOpen);
    }
    
    public void OnPressGold()
    {
        goldPanel.Show(this);
    }
    
    private void OnUserDataChanged(object sender, UserDataChangedArgs args)
    {
        // Unity's destroyed-object check: once the panel is gone, the listener unsubscribes itself
        // instead of touching its UI.
        if (this == null)
        {
            args.User.UnregisterUserChangedListener(OnUserDataChanged);
            return;
        }
        
        UpdateStock();
    }
    
    public void OnPressConnect()
    {
        connectingPanel.Show(this, true);
    }
    
    public void OnPressInviteFriends()
    {
        inviteFriendsPanel.Show(this);
    }
    
    public void OnPressPlay()
    {
        if (pressedPlay)
        {
            return;
        }
        
        string sceneName = globalController.CurrentLevelSceneName;
        // Nothing happens when no level scene name is set.
        if (!string.IsNullOrEmpty(sceneName))
        {
            if (userManager.CurrentUser.LifeData.CurrentLives > 0)
            {
                Singleton<SoundManager>.Instance.Crossfade(AudioType.MapMusic, AudioType.None, 2);
                
                HideReopen(false);
                // The transition coroutine runs on the global controller, so it keeps running
                // after this panel is hidden and deactivated.
                pressedPlay = true;
                Singleton<GlobalController>.Instance.StartCoroutine(Singleton<GlobalController>.Instance.TransitionLoad(sceneName, true));
            }
            else
            {
                outOfHeartsPanel.Show(this);
            }
        }
    }
    
    public void OnPressTutorial()
    {
        tutorialPanel.ShowTutorialInfo(this);
    }
    
    /// <summary>
    /// Puts every star back in the carved, faded look before showing, so FillStars always starts
    /// from an empty row.
    /// </summary>
    private void ResetStars()
    {
        foreach (UISprite s in stars)
        {
            s.spriteName = "Star_Carved";
            
            Color reset = s.color;
            reset.a = 0.65f;
            s.color = reset;
        }
    }
    
    /// <summary>
    /// Widens the scroll panel's clip region (its z component is the width) by the relative aspect
    /// ratio.
    /// </summary>
    private void ResizeScrollView()
    {
        UIPanel panel = scrollView.GetComponent<UIPanel>();
        Vector4 baseClipRegion = panel.baseClipRegion;
        baseClipRegion.z *= Settings.RelativeAspectRatio;
        panel.baseClipRegion = baseClipRegion;
    }
    
    /// <summary>
    /// Builds the ranked list: the first friends query (asked for 9) plus the current user, sorted
    /// by ascending score for this level. When that gives fewer than ten entries, a second query
    /// fills the gap at the front. Items are created from the end of the list backwards, so the
    /// highest score comes first in the grid. For example, 4 friends plus the user makes 5, so 5
    /// more are requested and end up shown last.
    /// </summary>
    public void UpdateList()
    {   
        bool offline = userManager.CurrentUser.Offline;
        
        isOnline.SetActive(!offline);
        isOffline.SetActive(offline);
        
        List<UserData> friends = userManager.GetFriends(false, 9);
        
        items.Clear();
        
        Transform friendsListTransform = friendsList.transform;
        // Old item objects are destroyed as well as dropped from the list, so repeated shows do
        // not stack entries.
        friendsListTransform.DestroyChildren<LevelIntroItem>(true);
        
        List<UserData> toShow = new List<UserData>(friends);
        
        toShow.Add(userManager.CurrentUser);
        
        toShow.Sort((UserData x, UserData y) => x.GetLevelData(level).Score.CompareTo(y.GetLevelData(level).Score));
        
        if (toShow.Count< 10)
        {
            toShow.InsertRange(0, userManager.GetFriends(true, 10 - toShow.Count));
        }
        
        for(int i = toShow.Count - 1; i >= 0; i--)
        {
            UserData friend = toShow[i];
            LevelIntroItem item = Instantiate(listItemPrefab);
            item.transform.parent = friendsListTransform;
            item.transform.localScale = Vector3.one;
            item.Initialize(userManager);
            item.SetUser(friend);
            items.Add(item);
        }
        
        friendsList.Reposition();
        scrollView.ResetPosition();
        
        // Disable scroll panel to keep interface clickable,
        scrollView.gameObject.SetActive(false);
        
        // Offline users see a single entry for themselves in place of the centered friends list.
        if (offline)
        {
            offlineItem.Initialize(userManager);
            offlineItem.SetUser(userManager.CurrentUser);
        }
        else
        {
            CenterScrollView();
        }
    }
    
    private void UpdateStock()
    {
        goldLabel.text = userManager.CurrentUser.Inventory.Gold.ToString();
        
        foreach (StoreItem item in storeItems)
        {
            item.UpdateStock();
        }
    }
    
    /// <summary>
    /// Reads the first main mission's type, so the level must have at least one main mission or the
    /// indexing throws.
    /// </summary>
    private void UpdateTutorialIcon()
    {
        MissionType type = levelData.GetMainMissions()[0].Type;
        string spriteName = type.GetData().MechanicsTutorialSpriteName;
        float rotation = type.GetData().MechanicsTutorialRotation;
        missionIcon.spriteName = spriteName;
        missionIcon.GetComponent<UIButton>().normalSprite = spriteName;
        missionIcon.transform.localEulerAngles = new Vector3(0, 0, rotation);
    }
}
