/*
 * Gives gameplay code one place to get the main scene's Inspector-assigned objects: the grid,
 * clock, gameplay, panels and popups. Each reference is a serialized field with a matching
 * read-only property, so other scripts can reach the object without reassigning it. Where both
 * mobile and web versions exist, the properties return the mobile object for the objective panel;
 * both booster helpers get their own property.
 */
using UnityEngine;

public class MainSceneController : SceneController<MainSceneController>
{
    /// <summary>
    /// Set in the Inspector; the property returns the array itself, so changes made through it
    /// change this scene's copy.
    /// </summary>
    [SerializeField] private ContentTypeData[] contentTypeData;

    [SerializeField] private IngameBottomPanel bottomPanel;
    /// <summary>
    /// Popups are typed as plain Panel, while the matching content panels use their own types.
    /// </summary>
    [SerializeField] private Panel bonusPopup;
    [SerializeField] private BonusPrizePanel bonusPrizePanel;
    [SerializeField] private Panel bonusPrizePopup;
    [SerializeField] private Panel bonusTapPopup;
    [SerializeField] private BoosterPanel boosterPanel;
    [SerializeField] private BoosterUnlockedPanel boosterUnlockedPanel;
    [SerializeField] private ConnectingStorePanel connectingStorePanel;
    [SerializeField] private ConnectionFailedPanel connectionFailedPanel;
    [SerializeField] private GamePlay gameplay;
    [SerializeField] private GoldPanel goldPanel;
    /// <summary>
    /// Mobile and web booster helpers are separate objects, each with its own property below.
    /// </summary>
    [SerializeField] private HudCharacter boosterHelper;
    [SerializeField] private HudCharacter boosterHelperWeb;
    [SerializeField] private Clock clock;
    [SerializeField] private Grid grid;
    /// <summary>
    /// Mobile and web objective panels are set separately; only the mobile one is returned below.
    /// </summary>
    [SerializeField] private IngameObjectivePanel ingameObjectivePanelMobile;
    [SerializeField] private IngameObjectivePanel ingameObjectivePanelWeb;
    [SerializeField] private ItemInfoPanel itemInfoPanel;
    [SerializeField] private LevelCompletePanel levelCompletePanel;
    [SerializeField] private Panel levelCompletePopup;
    [SerializeField] private LevelFailedPanel levelFailedPanel;
    [SerializeField] private Panel levelFailedPopup;
    [SerializeField] private LockedBoosterPanel lockedBoosterPanel;
    [SerializeField] private NoMoreMovesPanel noMoreMovesPanel;
    [SerializeField] private Transform overlayTextRoot;
    /// <summary>
    /// The pause panel reuses the SettingsPanel type.
    /// </summary>
    [SerializeField] private SettingsPanel pausePanel;
    [SerializeField] private PurchaseConfirmationPanel purchaseConfirmationPanel;
    [SerializeField] private RewardWordPanel rewardWordPanel;
    
	#region Public Properties
	
	public ContentTypeData[] ContentTypeData
	{
		get
		{
			return contentTypeData;
		}
	}

	public IngameBottomPanel BottomPanel
	{
		get
		{
			return bottomPanel;
		}
	}

	public Panel BonusPopup
	{
		get
		{
			return bonusPopup;
		}
	}

	public BonusPrizePanel BonusPrizePanel
	{
		get
		{
			return bonusPrizePanel;
		}
	}

	public Panel BonusPrizePopup
	{
		get
		{
			return bonusPrizePopup;
		}
	}

    public Panel BonusTapPopup
    {
        get
        {
            return bonusTapPopup;
        }
    }

	public BoosterPanel BoosterPanel
	{
		get
		{
			return boosterPanel;
		}
	}

	public BoosterUnlockedPanel BoosterUnlockedPanel
	{
		get
		{
			return boosterUnlockedPanel;
		}
	}
	
	public ConnectingStorePanel ConnectingStorePanel
	{
		get
		{
			return connectingStorePanel;
		}
	}
	
	public ConnectionFailedPanel ConnectionFailedPanel
	{
		get
		{
			return connectionFailedPanel;
		}
	}

	public GamePlay Gameplay
	{
		get
		{
			return gameplay;
		}
	}
    
	public GoldPanel GoldPanel
	{
		get
		{
			return goldPanel;
		}
	}

    public HudCharacter BoosterHelper
    {
        get
        {
            return boosterHelper;
        }
    }

    public HudCharacter BoosterHelperWeb
    {
        get
        {
            return boosterHelperWeb;
        }
    }

	public Clock Clock
	{
		get
		{
			return clock;
		}
	}

	public Grid Grid
	{
		get
		{
			return grid;
		}
	}

	/// <summary>
	/// Always returns the mobile panel, whatever the platform.
	/// </summary>
	public IngameObjectivePanel IngameObjectivePanel
	{
		get
		{
			return ingameObjectivePanelMobile;
		}
	}

	public ItemInfoPanel ItemInfoPanel
	{
		get
		{
			return itemInfoPanel;
		}
	}

	public LevelCompletePanel LevelCompletePanel
	{
		get
		{
			return levelCompletePanel;
		}
	}

	public Panel LevelCompletePopup
	{
		get
		{
			return levelCompletePopup;
		}
	}

	public LevelFailedPanel LevelFailedPanel
	{
		get
		{
			return levelFailedPanel;
		}
	}

	public Panel LevelFailedPopup
	{
		get
		{
			return levelFailedPopup;
		}
	}

	public LockedBoosterPanel LockedBoosterPanel
	{
		get
		{
			return lockedBoosterPanel;
		}
	}

	public NoMoreMovesPanel NoMoreMovesPanel
	{
		get
		{
			return noMoreMovesPanel;
		}
	}
	
	/// <summary>
	/// A Transform rather than a panel, handed to code that needs a parent for overlay text.
	/// </summary>
	public Transform OverlayTextRoot
	{
		get
		{
			return overlayTextRoot;
		}
	}
	
	/// <summary>
	/// Exposes the SettingsPanel instance used while the game is paused.
	/// </summary>
	public SettingsPanel PausePanel
	{
		get
		{
			return pausePanel;
		}
	}

	public PurchaseConfirmationPanel PurchaseConfirmationPanel
	{
		get
		{
			return purchaseConfirmationPanel;
		}
	}

	public RewardWordPanel RewardWordPanel
	{
		get
		{
			return rewardWordPanel;
		}
	}

	#endregion
}
