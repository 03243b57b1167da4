using System.Collections.Generic;
using UnityEngine;

#if UNITY_WEBPLAYER
using System.Collections;
#else
using System.Collections;
#endif

public class ActualMap : Panel
{
    #region Private variables
    private const int UserAvatarDepthOffset = 7;

    [SerializeField]
    private SelectLevelButton[] buttons;
    private Dictionary<int, LevelBlocker> blockerByLevel;

    [SerializeField]
    private MapData mapData;

    [SerializeField]
    private Panel mapUI;
    [SerializeField]
    private Avatar userAvatar;
    private IEnumerator moveToLevelEnumerator;

    [SerializeField]
    private Transform footprintPrefab;

    private BoxCollider boxCollider;
    private UIScrollView scrollView;

    private FriendPassedPanel friendPassedPanel;
    private FriendOutscoredPanel friendOutscoredPanel;
    private InviteYourFriendsPanel inviteFriendsPanel;
    private OutOfHeartsPanel outOfHeartsPanel;

    [SerializeField]
    private UI2DSprite topLayer;
    [SerializeField]
    private UI2DSprite bottomLayer;
    [SerializeField]
    private Transform bottomPivot;
    [SerializeField]
    private Transform topPivot;
    [SerializeField]
    private UILabel goldLabel;

    [SerializeField]
    private Transform avatarPivot;

    [SerializeField]
    private DialogueSticker[] mapElements;
    private Dictionary<MapAnimationType, DialogueSticker> mapAnimations;

    [SerializeField]
    private MapChapter[] chapters;

    [SerializeField]
    private Transform chapterRoot;
    [SerializeField]
    private Sky sky;
    [SerializeField]
    private float walkingSpeed = 0.5f;

    private AdManager adManager;
    private GlobalController globalController;
    private SoundManager soundManager;
    private UserManager userManager;
    private bool initialized = false;
    #endregion
    #region Public properties
    public SelectLevelButton[] Buttons
    {
        get { return buttons; }
    }

    public UI2DSprite TopLayer
    {
        get { return topLayer; }
    }

    public UI2DSprite BottomLayer
    {
        get { return bottomLayer; }
    }

    public Transform BottomPivot
    {
        get { return bottomPivot; }
    }

    public Transform TopPivot
    {
        get { return topPivot; }
    }
    #endregion

    #region Public methods

    private void AdjustCenterForWeb(ref Vector3[] corners)
    {
        float topCornerOffset = 2f;
        int userLevel = userManager.CurrentUser.CurrentLevel;

        userLevel = Mathf.Clamp(userLevel, 0, Buttons.Length - 1);

        bool underBlocker = blockerByLevel.ContainsKey(userLevel) && !userManager.CurrentUser.UnlockedLevel(userLevel);

        float offset = Buttons[userLevel].AvatarCenterOffset;
        offset = underBlocker ? -1f : (offset == 0f ? -1f : offset);

        if (userLevel == Buttons.Length - 1)
        {
            topCornerOffset = 0.5f;
        }

        corners[0] = new Vector3(corners[0].x, offset, corners[0].z);
        corners[2] = new Vector3(corners[2].x, offset + topCornerOffset, corners[2].z);
    }

    private void AdjustLayersForWeb()
    {
        MapLayer layer = Buttons[18].transform.parent.GetComponent<MapLayer>();

        layer.MovementOffset = -290f;
        layer.transform.SetLocalY(0f);
        layer.transform.parent.SetLocalY(1524f);

        layer = Buttons[17].transform.parent.GetComponent<MapLayer>();
        layer.transform.parent.SetLocalY(160f);

        layer = Buttons[3].transform.parent.GetComponent<MapLayer>();
        layer.transform.parent.SetLocalY(600);
    }

    /// <summary>
    /// Centers the map into the avatar taking into account the point that you want to be centered.
    /// </summary>
    private IEnumerator CenterOnAvatarOnDemand(float springSpeed = 1)
    {
        CenterOn(springSpeed);

        yield return new WaitForSeconds(2f);
    }

    /// <summary>
    /// Centers the map into the avatar taking into account the point that you want to be centered.
    /// </summary>
    private void CenterOn(float springSpeed = 8f)
    {
        if (scrollView.panel != null)
        {
            Vector3[] corners = scrollView.panel.worldCorners;
            corners[0] = new Vector3(corners[0].x, -1f, corners[0].z);
            corners[2] = new Vector3(corners[2].x, 0f, corners[2].z);

            Vector3 viewCenterPoint = (corners[2] + corners[0]) * 0.5f;

            Transform t = scrollView.panel.cachedTransform;
            Vector3 toLocal = t.InverseTransformPoint(avatarPivot.position) - t.InverseTransformPoint(viewCenterPoint);
            toLocal.x = 0;
            toLocal.z = 0;

            Vector3 targetPos = t.localPosition - toLocal;
            SpringPanel.Begin(scrollView.panel.cachedGameObject, targetPos, springSpeed);
        }
    }

    private IEnumerator CenterOnAvatarCoroutine()
    {
        int count = 0;

        while (count < 10)
        {
            CenterOn();

            yield return null;
            count++;
        }
    }

    /// <summary>
    /// Clamps the scrollview so that the screen never shows beyond the background.
    /// </summary>
    public void ClampScrollView()
    {
        Vector3 clampPoint = Camera.main.WorldToViewportPoint(bottomPivot.position);
        if (clampPoint.y > 0f)
        {
            clampPoint = Camera.main.ViewportToWorldPoint(Vector3.zero);
            transform.SetY(transform.position.y + (clampPoint.y - bottomPivot.position.y));
        }
        else
        {
            clampPoint = Camera.main.WorldToViewportPoint(topPivot.position);
            if (clampPoint.y < 1f)
            {
                clampPoint = Camera.main.ViewportToWorldPoint(Vector3.one);
                transform.SetY(transform.position.y + (clampPoint.y - topPivot.position.y));
            }
        }
    }
    #endregion

    #region Protected methods

    protected override void Initialize()
    {
        if (Initialized)
            return;

        base.Initialize();

        MapSceneController mapSceneController = Singleton<MapSceneController>.Instance;
        friendPassedPanel = mapSceneController.FriendPassedPanel;
        friendOutscoredPanel = mapSceneController.FriendOutscoredPanel;
        inviteFriendsPanel = mapSceneController.InviteFriendsPanel;
        outOfHeartsPanel = mapSceneController.OutOfHeartsPanel;
        globalController = Singleton<GlobalController>.Instance;
        adManager = globalController.AdManager;
        userManager = globalController.UserManager;
        soundManager = Singleton<SoundManager>.Instance;
        boxCollider = Content.GetComponent<BoxCollider>();
        scrollView = Content.GetComponent<UIScrollView>();

        InitializeBlockers();
        InitializeChapters();
        InitializeButtons();
        InitializeLayers();

        userManager.RegisterCurrentUserChangedListener(this.OnCurrentUserChanged);
        userManager.CurrentUser.RegisterUserChangedListener(this.OnUserDataChanged);

        ScaleContent();
        InitializeMapAnimations();

        mapSceneController.RewardManager.CheckWatchRewards();

        if (!userManager.CurrentUser.Offline)
        {
            userManager.FacebookWrapper.LoadNotifications();
            if (Singleton<Settings>.Instance.Gold)
            {
                userManager.LocalDataWrapper.LoadCompanionNotifications(userManager.CurrentUser);
            }
            userManager.FacebookWrapper.RetrieveHeartControls();
        }
        else if (Singleton<Settings>.Instance.Gold)
        {
            userManager.LocalDataWrapper.LoadCompanionNotifications(userManager.CurrentUser);
        }
    }

    private void InitializeBlockers()
    {
        LevelBlocker[] blockers = GetComponentsInChildren<LevelBlocker>(true);

        blockerByLevel = new Dictionary<int, LevelBlocker>();

        foreach (var blocker in blockers)
        {
            blockerByLevel[blocker.Level] = blocker;
        }
    }

    private void InitializeButtons()
    {
        List<SelectLevelButton> initializedButtons = new List<SelectLevelButton>();

        for (int i = 0; i < buttons.Length - 1; i++)
        {
            if (!buttons[i].Layer.Chapter.Released)
                continue;

            initializedButtons.Add(buttons[i]);
            if (blockerByLevel.ContainsKey(i + 1))
            {
                LevelBlocker blocker = blockerByLevel[i + 1];

                buttons[i].Initialize(mapData, blocker);
                blocker.Initialize(mapData, buttons[i + 1]);
            }
            else
            {
                buttons[i].Initialize(mapData, buttons[i + 1]);
            }
        }

        if (buttons[buttons.Length - 1].Layer.Chapter.Released)
            initializedButtons.Add(buttons[buttons.Length - 1]);
        this.buttons = initializedButtons.ToArray();
        this.buttons[this.buttons.Length - 1].Initialize(mapData, null);
    }

    private void InitializeChapters()
    {
        foreach (MapChapter chapter in chapters)
        {
            chapter.Initialize();
        }
    }

    private void InitializeLayers()
    {
        int depth = 870;

        MapChapter activeChapter = null;
        foreach (MapChapter chapter in chapters)
        {
            chapter.Initialize();

            if(!chapter.Released)
                continue;

            depth = chapter.SetDepth(depth);
            if (chapter.Released)
                activeChapter = chapter;
            else
                chapter.gameObject.SetActive(false);
        }

        foreach (MapChapter chapter in chapters)
        {
            if (chapter.Released)
                chapter.RefreshFootprints();
        }

        sky.transform.parent = activeChapter.transform;
        sky.transform.SetLocalY(1350f);
        topPivot.transform.SetY(sky.GlobalTopPivot.position.y);
        activeChapter.TopPivot = sky.GlobalTopPivot;
    }

    private void InitializeMapAnimations()
    {
        mapAnimations = new Dictionary<MapAnimationType, DialogueSticker>();

        System.Array mapAnimationTypes = System.Enum.GetValues(typeof (MapAnimationType));
        int[] mapAnimationOffsets = new int[mapAnimationTypes.Length];

        int i = 0;
        foreach (MapAnimationType type in mapAnimationTypes)
        {
            mapAnimationOffsets[i++] = (int)type;
        }
        int j = 0;

        foreach (DialogueSticker sticker in mapElements)
        {
            mapAnimations.Add((MapAnimationType) mapAnimationOffsets[j++], sticker);
        }
    }

    private IEnumerator LaunchBlockerPanel(int level)
    {
        yield return new WaitForSeconds(0.5f);
        blockerByLevel[level].OnPressButton();
    }

    public void MoveToLevel(int level, bool instantaneously = false, bool fromRoadBlock = false)
    {
        if (level > buttons.Length - 1)
        {
            instantaneously = true;
        }

        level = Mathf.Clamp(level, 0, buttons.Length);

        Waypoint origin = buttons[Mathf.Max(0, level - 1)];
        Waypoint destination = buttons[Mathf.Min(level, buttons.Length-1)];

        bool underBlocker = blockerByLevel.ContainsKey(level) && !userManager.CurrentUser.UnlockedLevel(level);

        if(underBlocker)
        {
            destination = blockerByLevel[level];
        }

        if (fromRoadBlock)
        {
            origin = blockerByLevel[level];
        }

        if (instantaneously)
        {
            userAvatar.transform.parent = destination.transform;
            userAvatar.transform.localPosition = Vector3.zero;
            userAvatar.SetDepth(destination.Layer.Depth + UserAvatarDepthOffset);
            destination.SetGlow(true);

            StartCoroutine(CenterOnAvatarCoroutine());

            if (underBlocker)
            {
                StartCoroutine(LaunchBlockerPanel(level));
            }
        }
        else
        {
            userAvatar.transform.parent = origin.transform;
            userAvatar.transform.localPosition = Vector3.zero;
            userAvatar.SetDepth(origin.Layer.Depth + UserAvatarDepthOffset);

            StartCoroutine(CenterOnAvatarCoroutine());

            if (!ShowFriendPassedPanel(level))
            {
                ShowFriendOutscoredPanel();
            }

            if (moveToLevelEnumerator != null)
                StopCoroutine(moveToLevelEnumerator);
            
            moveToLevelEnumerator = MoveToLevelCoroutine(origin, destination);
            StartCoroutine(moveToLevelEnumerator);
        }
    }

    private IEnumerator MoveToLevelCoroutine(Waypoint origin, Waypoint destination)
    {
        Transform userAvatar = this.userAvatar.transform;
        BezierCurveWithFootprints path = origin.PathToNextLevel;

        float deltaTime = 0;
        float distance = path.Length;

        origin.PathInUse = true;

        yield return new WaitForSeconds(1.5f);

        path.CalculateFootprintThresholds();

        do
        {
            deltaTime += Time.deltaTime * walkingSpeed / distance;
            userAvatar.position = path.CalculatePoint(deltaTime);

            path.SetFootprintThreshold(deltaTime);

            yield return null;
        } while (deltaTime < 1);

        origin.PathInUse = true;

        userAvatar.parent = destination.transform;
        userAvatar.localPosition = Vector3.zero;

        this.userAvatar.SetDepth(destination.Layer.Depth + UserAvatarDepthOffset);

        destination.Activate();
        destination.SetGlow(true);

        destination.OnReached();

        if (userManager.CurrentUser.CurrentLevel > 2)
            yield return StartCoroutine(CenterOnAvatarOnDemand());

        PlayCharacterAnimation(destination.Level);

        MapSceneController mapSceneController = Singleton<MapSceneController>.Instance;

        mapSceneController.RatePanel.LaunchRatePanel();

        if (!Singleton<Settings>.Instance.Gold)
            mapSceneController.RemoveAds.ShowConditional();
    }

    public void PlayCharacterAnimation(int unlockedLevel = -2, bool unlocked = true)
    {
        if (unlockedLevel == -2)
            unlockedLevel = userManager.CurrentUser.CurrentLevel + 1;
        if (mapAnimations.ContainsKey((MapAnimationType) unlockedLevel))
        {
            DialogueSticker sticker;
            mapAnimations.TryGetValue((MapAnimationType) unlockedLevel, out sticker);
            sticker.Activate(unlocked);
        }
    }

    protected override void OnAfterHide()
    {
        base.OnAfterHide();

        mapUI.Hide();
    }

    public IEnumerator LaunchMapAnimations(int currentLevel = -2)
    {
        yield return new WaitForSeconds(0f);

        foreach (var button in buttons)
        {
            if (!button.LevelLocked && button.Level - 1 != currentLevel)
            {
                Singleton<MapSceneController>.Instance.ActualMapAnim.AddCharacterAnimation(button.Level - 1);
            }
        }
    }

    protected override void OnAfterShow()
    {
        base.OnAfterShow();

        // a little dirty trick to adjust the background regardless the camera localScale and position
        Vector3 localScale = Content.transform.localScale;

        Content.transform.SetLocalScale(Settings.RelativeAspectRatio * localScale.x,
            Settings.RelativeAspectRatio * localScale.y, 1);
    }

    public IEnumerator DelayedOnAfterShow()
    {
        foreach (var button in buttons)
        {
            button.ClearFriends();
        }

        ShowFriends();

        if (!Singleton<Settings>.Instance.Gold && globalController.SessionGamesPlayed > 1 && adManager.IsReady(AdLocation.Banner))
        {
            adManager.ShowAd(AdLocation.Banner);
            globalController.SessionGamesPlayed = 0;
        }
        
        if (globalController.ShowGetMoreHeartsPanel)
        {
            globalController.ShowGetMoreHeartsPanel = false;
            outOfHeartsPanel.Show(mapUI);
        }
        else
        {
            mapUI.Show();
        }

        int currentLevel = userManager.CurrentUser.CurrentLevel;

        if (globalController.UnlockedLevel)
        {
            MoveToLevel(currentLevel);
            StartCoroutine(LaunchMapAnimations(currentLevel));
        }
        else
        {
            MoveToLevel(currentLevel, true);
            ShowFriendOutscoredPanel();
            StartCoroutine(LaunchMapAnimations());
        }

        foreach (var button in buttons)
        {
            button.Activate();
        }

        UpdateBlockers();

        if (globalController.UnlockedLevel)
        {
            globalController.UnlockedLevel = false;

            if (currentLevel <= buttons.Length-1)
            {
                buttons[currentLevel].Deactivate();
            }
        }
        yield return new WaitForSeconds(0.5f);
    }

    protected override void OnBeforeShow()
    {
        if (!initialized)
            Initialize();

        var menuIntro = soundManager.FindPlaying(AudioType.MenuIntro);

        if (menuIntro.Count > 0)
        {
            soundManager.Stop(AudioType.MenuLoop);
            soundManager.Crossfade(AudioType.MenuIntro, AudioType.MapMusic, 1.5f);
        }
        else if(soundManager.FindPlaying(AudioType.MenuLoop).Count > 0)
        {
            soundManager.Stop(AudioType.MenuIntro);
            soundManager.Crossfade(AudioType.MenuLoop, AudioType.MapMusic, 1.5f);
        }
        else
        {
            soundManager.Stop(AudioType.MenuIntro);
            soundManager.Stop(AudioType.MenuLoop);
            soundManager.Stop(AudioType.GameMusic);

            if (soundManager.FindPlaying(AudioType.MapMusic).Count <= 0)
                soundManager.Play(AudioType.MapMusic);
        }

        UserData user = userManager.CurrentUser;
        userAvatar.SetFace(user.Picture);

        if (user.CurrentLevel < 0)
            user.CurrentLevel = 0;

        UpdateGold();
    }

    private void OnCurrentUserChanged(object sender, UserDataChangedArgs args)
    {
        if (this == null)
        {
            userManager.UnregisterCurrentUserChangedListener(this.OnCurrentUserChanged);
            return;
        }

        OnUserDataChanged(sender, args);
        args.User.RegisterUserChangedListener(this.OnUserDataChanged);
    }

    private void OnFriendChanged(object sender, UserDataChangedArgs args)
    {
        if (this == null)
        {
            foreach (var friend in userManager.GetFriends(false, int.MaxValue))
            {
                friend.UnregisterUserChangedListener(this.OnFriendChanged);
            }

            return;
        }

        UpdateFriend(args.User);
    }

    private void OnUserDataChanged(object sender, UserDataChangedArgs args)
    {
        if (this == null)
        {
            args.User.UnregisterUserChangedListener(this.OnUserDataChanged);
            return;
        }

        UpdateGold();
    }

    public void SaveMapData()
    {
    }

    private void ScaleContent()
    {
        Transform parent = Content.transform;
        Bounds topBounds = TopLayer.CalculateBounds(parent);
        Bounds bottomBounds = BottomLayer.CalculateBounds(parent);

        boxCollider.size = topBounds.max - bottomBounds.min;
        boxCollider.center = (topBounds.max + bottomBounds.min) * 0.5f;
    }

    private void ShowFriendOutscoredPanel()
    {
        int lastLevel = userManager.LastLevel;

        if (lastLevel == -1)
            return;

        int lastScore = userManager.LastScore;

        userManager.LastScore = -1;
        userManager.LastLevel = -1;

        List<UserData> friends = userManager.GetFriends(false, int.MaxValue);
        int userScore = userManager.CurrentUser.GetLevelData(lastLevel).Score;
        UserData friend = null;
        int friendScore = int.MinValue;

        foreach (var f in friends)
        {
            if (f.CurrentLevel >= lastLevel)
            {
                int fLevelScore = f.GetLevelData(lastLevel).Score;

                if (fLevelScore < userScore && fLevelScore > lastScore)
                {
                    if (fLevelScore > friendScore)
                    {
                        friend = f;
                        friendScore = fLevelScore;
                    }
                }
            }
        }

        if (friend != null)
        {
            friendOutscoredPanel.Show(mapUI, friend, lastLevel);
        }
    }

    private bool ShowFriendPassedPanel(int level)
    {
        List<UserData> friends = userManager.GetFriends(false, int.MaxValue);

        foreach (var friend in friends)
        {
            if (friend.CurrentLevel > 0 && friend.CurrentLevel == level - 1)
            {
                friendPassedPanel.Show(mapUI, friend, level);
                userManager.LastLevel = -1;
                userManager.LastScore = -1;
                return true;
            }
        }

        return false;
    }

    private void ShowFriends()
    {
        List<UserData> friends = userManager.GetFriends(false, 100);

        foreach (var friend in friends)
        {
            friend.RegisterUserChangedListener(this.OnFriendChanged);
            UpdateFriend(friend);
        }
    }

    private void Start()
    {
        if (!initialized)
            Initialize();
    }

    public void UpdateBlockers()
    {
        UserData user = userManager.CurrentUser;

        foreach (var blocker in blockerByLevel.Values)
        {
            if (user.UnlockedLevel(blocker.Level))
            {
                blockerByLevel[blocker.Level].Dispose(false);
            }
            else
            {
                if (blocker.Level < buttons.Length)
                    buttons[blocker.Level].Deactivate();

                if (user.CurrentLevel < blocker.Level)
                {
                    blockerByLevel[blocker.Level].Deactivate();
                }
            }
        }
    }

    private void UpdateFriend(UserData friend)
    {
        if (friend.InitializedParse && friend.CurrentLevel > -1)
        {
            int level = Mathf.Min(buttons.Length-1, friend.CurrentLevel);
            buttons[level].AddFriend(friend);
        }
    }

    private void UpdateGold()
    {
        goldLabel.text = userManager.CurrentUser.Inventory.Gold.ToString();
    }
    #endregion
}
