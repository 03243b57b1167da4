/*
 * Holds the map scene's Inspector-assigned map, camera, reward manager and panels, and exposes
 * them through read-only properties. Start caches GlobalController, which MoveToNextLevel needs
 * before it marks a level as unlocked and shows the map. ToggleLevels flips the global
 * unlock-levels setting and then calls Activate on each map level button.
 */
using UnityEngine;

public class MapSceneController : SceneController<MapSceneController>
{
    /// <summary>
    /// All references below are set in the Inspector, and scripts reach them through the getters.
    /// </summary>
    [SerializeField] private ActualMap map;
    [SerializeField] private WatchRewardManager rewardManager;
    [SerializeField] private ActualMapAnimator actualMapAnim;
    
    /// <summary>
    /// The map scene's UICamera, returned by MainCamera.
    /// </summary>
    [SerializeField] private UICamera mainCamera;
    [SerializeField] private ConnectingFacebookPanel connectingFacebookPanel;
    [SerializeField] private ConnectingStorePanel connectingStorePanel;
    [SerializeField] private LoadingPanel loadingPanel;
    [SerializeField] private RatePanel ratePanel;
    [SerializeField] private RemoveAdsPanel removeAdsPanel;
	[SerializeField] private ConnectionFailedPanel connectionFailedPanel;
    [SerializeField] private CreditsPanel creditsPanel;
    [SerializeField] private AskForHeartsPanel askForHeartsPanel;
    [SerializeField] private FriendOutscoredPanel friendOutscoredPanel;
    [SerializeField] private FriendPassedPanel friendPassedPanel;
    [SerializeField] private GoldPanel goldPanel;
    [SerializeField] private HeartSystem heartSystem;
    [SerializeField] private InviteYourFriendsPanel inviteFriendsPanel;
    [SerializeField] private ItemInfoPanel itemInfoPanel;
    /// <summary>
    /// Typed as a plain Panel here, while the intro scene uses the LanguagePanel type.
    /// </summary>
    [SerializeField] private Panel languagePanel;
    [SerializeField] private LevelBlockedPanel levelBlockedPanel;
    [SerializeField] private LockedBoosterPanel lockedBoosterPanel;
    /// <summary>
    /// Mobile and web intro panels are set separately; only the mobile one is returned below.
    /// </summary>
    [SerializeField] private LevelIntroPanel levelIntroPanelMobile;
    [SerializeField] private LevelIntroPanel levelIntroPanelWeb;
    [SerializeField] private ActualMapUIPanel mapUIPanel;
    [SerializeField] private MessagePanel messagePanel;
    [SerializeField] private OutOfHeartsPanel outOfHeartsPanel;
    [SerializeField] private PurchaseConfirmationPanel purchaseConfirmationPanel;
    [SerializeField] private SettingsPanel settingsPanel;
    [SerializeField] private ShopPanel shopPanel;
    [SerializeField] private Tutorial tutorialPanel;

    /// <summary>
    /// Null until Start runs Initialize; MoveToNextLevel dereferences it.
    /// </summary>
    private GlobalController globalController;

    #region Public Properties

    public ActualMap Map
    {
        get
        {
            return map;
        }
    }
    
    public WatchRewardManager RewardManager
    {
    	get
    	{
    		return rewardManager;
    	}
    }

    public ActualMapAnimator ActualMapAnim
    {
        get
        {
            return actualMapAnim;
        }
    }
    
    public UICamera MainCamera
    {
        get
        {
            return mainCamera;
        }
    }
    
    public ConnectingFacebookPanel ConnectingFacebookPanel
    {
    	get
    	{
    		return connectingFacebookPanel;
    	}
    }

    public ConnectingStorePanel ConnectingStorePanel
    {
        get
        {
            return connectingStorePanel;
        }
    }

    public LoadingPanel LoadingPanel
    {
        get
        {
            return loadingPanel;
        }
    }

    public RatePanel RatePanel
    {
        get
        {
            return ratePanel;
        }
    }
    
    /// <summary>
    /// The property is named RemoveAds, while the field is removeAdsPanel.
    /// </summary>
    public RemoveAdsPanel RemoveAds
    {
		get
		{
			return removeAdsPanel;
		}
    }

    public ConnectionFailedPanel ConnectionFailedPanel
    {
        get
        {
            return connectionFailedPanel;
        }
    }

    public CreditsPanel CreditsPanel
    {
        get
        {
            return creditsPanel;
        }
    }

    public AskForHeartsPanel AskForHeartsPanel
    {
        get
        {
            return askForHeartsPanel;
        }
    }

    public FriendOutscoredPanel FriendOutscoredPanel
    {
        get
        {
            return friendOutscoredPanel;
        }
    }

    public FriendPassedPanel FriendPassedPanel
    {
        get
        {
			return friendPassedPanel;
        }
    }

    public GoldPanel GoldPanel
    {
		get
		{
			return goldPanel;
		}
    }
    
	public HeartSystem HeartSystem
	{
		get
		{
			return heartSystem;
		}
	}

    public InviteYourFriendsPanel InviteFriendsPanel
    {
        get
        {
            return inviteFriendsPanel;
        }
    }
    
    public ItemInfoPanel ItemInfoPanel
    {
		get
		{
			return itemInfoPanel;
		}
    }

	public Panel LanguagePanel
	{
		get
		{
			return languagePanel;
		}
	}
	
    public LevelBlockedPanel LevelBlockedPanel
    {
    	get
    	{
    		return levelBlockedPanel;
    	}
    }

    public LockedBoosterPanel LockedBoosterPanel
	{
		get
		{
			return lockedBoosterPanel;
		}
	}
	
    /// <summary>
    /// Always returns the mobile intro panel, whatever the platform.
    /// </summary>
    public LevelIntroPanel LevelIntroPanel
    {
        get
        {
			return levelIntroPanelMobile;
        }
    }

    public ActualMapUIPanel MapUIPanel
    {
        get
        {
            return mapUIPanel;
        }
    }
    
    public MessagePanel MessagePanel
    {
    	get
    	{
    		return messagePanel;
    	}
    }

    public OutOfHeartsPanel OutOfHeartsPanel
    {
        get
        {
            return outOfHeartsPanel;
        }
    }

    public PurchaseConfirmationPanel PurchaseConfirmationPanel
    {
		get
		{
			return purchaseConfirmationPanel;
		}
    }

    public SettingsPanel SettingsPanel
    {
        get
        {
            return settingsPanel;
        }
    }
    
    public ShopPanel ShopPanel
    {
    	get
    	{
    		return shopPanel;
    	}
    }

    public Tutorial TutorialPanel
    {
    	get
    	{
    		return tutorialPanel;
    	}
    }
    
    #endregion

    #region Private Methods

    /// <summary>
    /// Caches the singleton so the public methods do not look it up again.
    /// </summary>
    private void Initialize()
    {
        globalController = Singleton<GlobalController>.Instance;
    }

    #endregion

    #region Public Methods
    
    public void MoveToNextLevel()
    {
        // Sets the flag on GlobalController before Show so the map has the unlock in place when it
        // is shown.
        globalController.UnlockedLevel = true;
        Map.Show();
    }
    
    public void ToggleLevels()
    {
        // Flips the shared Settings value, so each call reverses the one before it.
        Singleton<Settings>.Instance.UnlockLevels = !Singleton<Settings>.Instance.UnlockLevels;
        
        // Each button's Activate runs after the flip, with the new setting already in place.
        foreach (SelectLevelButton levelButton in Map.Buttons)
        {
            levelButton.Activate();
        }
    }

    #endregion

    #region MonoBehaviour

    /// <summary>
    /// Initialization runs in Start, so calling a public method before then finds globalController
    /// null.
    /// </summary>
    private void Start()
    {
        Initialize();
    }

    #endregion
}
