/*
 * Holds the intro scene's Inspector-assigned panels and exposes them through read-only properties
 * for other scripts. On Start it activates the intro screen's GameObject so the scene opens
 * showing it.
 */
using UnityEngine;

public class IntroSceneController : SceneController<IntroSceneController> 
{
    /// <summary>
    /// Set in the Inspector; the getters below give read access only, so other scripts cannot
    /// reassign these references.
    /// </summary>
    [SerializeField] private ConnectingFacebookPanel connectingPanel;
    [SerializeField] private ConnectionFailedPanel connectionFailedPanel;
    [SerializeField] private CreditsPanel creditsPanel;
    [SerializeField] private InviteYourFriendsPanel inviteFriendsPanel;
    [SerializeField] private Intro introMobile;
    [SerializeField] private Intro introWebPlayer;
    [SerializeField] private LanguagePanel languagePanel;
    [SerializeField] private SettingsPanel settingsPanel;
    [SerializeField] private Tutorial tutorialPanel;

    public ConnectingFacebookPanel ConnectingPanel
    {
        get
        {
            return connectingPanel;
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
    
    public InviteYourFriendsPanel InviteFriendsPanel
    {
        get
        {
            return inviteFriendsPanel;
        }
    }

    /// <summary>
    /// Returns the mobile intro; the web player intro is not exposed by any getter here.
    /// </summary>
    public Intro IntroScreen
    {
        get
        {
            return introMobile;
        }
    }

    public LanguagePanel LanguagePanel
    {
        get
        {
            return languagePanel;
        }
    }
    
    public SettingsPanel SettingsPanel
    {
        get
        {
            return settingsPanel;
        }
    }
    
    public Tutorial TutorialPanel
    {
        get
        {
            return tutorialPanel;
        }
    }
    
    #region Private Methods
    
    private void Start()
    {
        IntroScreen.gameObject.SetActive(true);
    }
    
    #endregion
}
