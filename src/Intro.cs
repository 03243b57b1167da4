/*
 * Runs the title screen: it wires its buttons to the panels owned by the intro scene controller,
 * follows the user's login state and starts the map scene. Start calls Initialize, which caches
 * the panels and registers for current-user and Facebook login events, then picks the menu music,
 * shows the connect or logout button from the user's offline flag and may start a Facebook connect
 * at once. A successful connect reaches OnParseInitialized through the listener registered on the
 * new user, while a failed login brings the connect button back.
 */
using UnityEngine;
using System;


public class Intro : MonoBehaviour
{
    [SerializeField]
    private UIButton connectButton;
    [SerializeField]
    private UIButton logoutButton;
    [SerializeField]
    private GameObject content;
    [SerializeField]
    private GameObject goldLogo;
    [SerializeField]
    private GameObject goldSplash;

    private ConnectingFacebookPanel connectingPanel;
    private ConnectionFailedPanel connectionFailedPanel;
    private CreditsPanel creditsPanel;
    private InviteYourFriendsPanel inviteFriendsPanel;
    private SettingsPanel settingsPanel;

    private GlobalController globalController;
    private IntroSceneController sceneController;
    private UserManager userManager;
    private bool pressedPlay;

    void Awake()
    {

    }

    public void DismissPanel() {
        // Springs the whole menu to x = -2000, keeping its height, so it slides out sideways.
        SpringPosition.Begin(gameObject, new Vector3(-2000f, transform.position.y, 0f), 30f);

    }

    public void Initialize()
    {
        globalController = Singleton<GlobalController>.Instance;
        sceneController = Singleton<IntroSceneController>.Instance;

        bool gold = Singleton<Settings>.Instance.Gold;

        goldLogo.SetActive(gold);
        goldSplash.SetActive(gold);

        connectingPanel = sceneController.ConnectingPanel;
        connectionFailedPanel = sceneController.ConnectionFailedPanel;
        creditsPanel = sceneController.CreditsPanel;
        inviteFriendsPanel = sceneController.InviteFriendsPanel;
        settingsPanel = sceneController.SettingsPanel;

        userManager = globalController.UserManager;

        userManager.RegisterCurrentUserChangedListener(OnCurrentUserChanged);
        userManager.FacebookWrapper.RegisterLoginListener(OnLoggedIn);
    
    

    }

    /// <summary>
    /// Each handler checks this == null because a destroyed MonoBehaviour compares equal to null in
    /// Unity, so a callback arriving after the screen is gone only removes itself. On a real change
    /// the new user also gets listeners, so its later data changes and its Parse initialization
    /// reach this screen.
    /// </summary>
    private void OnCurrentUserChanged(object sender, UserDataChangedArgs args)
    {
        if (this == null)
        {
            userManager.UnregisterCurrentUserChangedListener(OnCurrentUserChanged);
            return;
        }

        OnUserDataChanged(sender, args);

        args.User.RegisterUserChangedListener(OnUserDataChanged);
        args.User.RegisterInitializedParseChangedListener(OnParseInitialized);
    }

    private void OnLoggedIn(System.Object sender, LoggedInArgs args)
    {
        if (this == null)
        {
            userManager.FacebookWrapper.UnregisterLoginListener(OnLoggedIn);
            return;
        }
        // Only failure is handled here; on success the connecting panel stays up until
        // OnParseInitialized swaps the buttons and opens the invite panel.
        if (!args.Success)
        {
            connectButton.gameObject.SetActive(true);
            connectionFailedPanel.Show(null, ConnectionFailedPanel.Facebook);
            connectingPanel.Hide();
        }
        
    }

    private void OnParseInitialized(object sender, UserDataChangedArgs args)
    {
        if (this == null)
        {
            args.User.UnregisterInitializedParseChangedListener(OnParseInitialized);
            return;
        }

        connectButton.gameObject.SetActive(false);
        logoutButton.gameObject.SetActive(true);
        connectingPanel.Hide();
        inviteFriendsPanel.Show();
    }

    public void OnPressConnect()
    {
        Singleton<SoundManager>.Instance.PlayUISelectSound();
        connectButton.gameObject.SetActive(false);
        // Hides connect so it cannot be pressed twice while the connecting panel is up; a failed
        // login shows it again.
        connectingPanel.Show(null, false);
        
    }




    public void OnPressCredits()
    {
        Singleton<SoundManager>.Instance.PlayUISelectSound();
        creditsPanel.Show();
    }

    public void OnPressLogout()
    {
        Singleton<SoundManager>.Instance.PlayUISelectSound();
        connectButton.gameObject.SetActive(true);
        logoutButton.gameObject.SetActive(false);

        userManager.Logout();
    }

    public void OnPressPlay()
    {
        // Stops a second press from loading the map scene again while the first load is under way.
        if (pressedPlay) {
            return;
        }

        pressedPlay = true;

        if (Singleton<Settings>.Instance.Gold)
        {
            SetGoldBonus();
        }

        Singleton<SoundManager>.Instance.PlayUISelectSound();
        globalController.LoadMapScene();
    }

    /// <summary>
    /// Grants 125 gold once per flag. Offline users are tracked by a PlayerPrefs key on the device,
    /// online users by the GoldBonus flag in their inventory, and either way the data is saved
    /// right after.
    /// </summary>
    private void SetGoldBonus()
    {
        //if it is offline only increment only once
        if (userManager.CurrentUser.Offline)
        {
            if (PlayerPrefs.GetInt("GoldBonusOffline") == 0)
            {
                PlayerPrefs.SetInt("GoldBonusOffline", 1);
                userManager.CurrentUser.Inventory.Gold += 125;
                userManager.SaveData();

            }
        }
        else
        {
            if (!userManager.CurrentUser.Inventory.GoldBonus)
            {
                userManager.CurrentUser.Inventory.GoldBonus = true;
                userManager.CurrentUser.Inventory.Gold += 125;
                userManager.SaveData();

            }
        }

  }

    public void OnPressSettings()
    {
        Singleton<SoundManager>.Instance.PlayUISelectSound();
        settingsPanel.OnPressMainMenu();
    }

    void OnUserDataChanged(object sender, UserDataChangedArgs args)
    {
        if (this == null)
        {
            args.User.UnregisterUserChangedListener(OnUserDataChanged);
            return;
        }
    }

    void Start()
    {
        Initialize();

        // Coming back from the map plays only the loop, and any other entry plays the intro
        // stitched into the loop.
        if (globalController.PreviousScene == SceneType.MapScreen)
        {
            Singleton<SoundManager>.Instance.Play(AudioType.MenuLoop);
        }
        else
        {
            Singleton<SoundManager>.Instance.PlayStitched(AudioType.MenuIntro, AudioType.MenuLoop);
        }

        if (userManager.CurrentUser.Offline)
        {
            connectButton.gameObject.SetActive(true);
            logoutButton.gameObject.SetActive(false);
        }
        else
        {
            connectButton.gameObject.SetActive(false);
            logoutButton.gameObject.SetActive(true);
        }

        // Calls the same handler as a manual press, so an automatic connect goes through the same
        // button and panel changes.
        if (Singleton<GlobalController>.Instance.LoginFacebook) {
            OnPressConnect();
        }

        Singleton<GlobalController>.Instance.PanelManager.FadeOut();
    }
}
