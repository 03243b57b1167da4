/*
 * Drives the loading scene. Awake saves a preference flag right away. Start looks up
 * GlobalController and the user manager, marks the current scene as Loading and shows the static
 * transition. It then starts Facebook and Parse initialization. When Facebook reports it has
 * initialized, the intro scene loads, whether or not that succeeded.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class LoadingSceneController : SceneController<LoadingSceneController>
{
    private GlobalController globalController;
    private UserManager userManager;
	
	private bool initialized = false;

    protected override void Awake()
    {
        base.Awake();

        // Save writes the preference to disk now instead of waiting for a normal quit.
        PlayerPrefs.SetInt("PHAPPY", 1);
		PlayerPrefs.Save();
    }
	
	#region Private Methods
	
	private void Load()
    {
		Initialize();

        globalController.ShowStaticTransition();
        
        FacebookWrapper fbWrapper = userManager.FacebookWrapper;
        // The listener is registered before Initialize so a completion raised during that call is
        // still received.
        fbWrapper.RegisterInitializationListener(OnFacebookInitialized);
        fbWrapper.Initialize(userManager);

        userManager.ParseWrapper.Initialize(userManager);
    }

    private void Initialize()
    {
        // Guarded so the lookups and the scene change run only once.
        if (initialized)
            return;

        initialized = true;

        globalController = Singleton<GlobalController>.Instance;
        userManager = globalController.UserManager;
        globalController.CurrentScene = SceneType.Loading;
    }

    private void LoginSilently()
    {
        // Both listeners are registered before Login so that neither result is missed.
        userManager.FacebookWrapper.RegisterLoginListener(OnLoggedIn);
        userManager.RegisterCurrentUserChangedListener(OnCurrentUserChanged);
        userManager.Login();
    }

    private void OnCurrentUserChanged(object sender, UserDataChangedArgs args)
    {
        args.User.RegisterInitializedParseChangedListener(OnParseInitialized);
    }

    private void OnFacebookInitialized(object sender, FacebookInitializedArgs args)
    {
        // Unity's overloaded equality makes a destroyed controller compare equal to null, so a
        // late event after the scene is gone is ignored.
        if (this == null)
            return;
        
        globalController.LoadIntroScene(false, false);
    }

    private void OnLoggedIn(object sender, LoggedInArgs args)
    {
        if (!args.Success)
            globalController.LoadIntroScene(false, false);
    }

    private void OnParseInitialized(object sender, UserDataChangedArgs args)
    {
        // A destroyed controller removes itself from that user's event, so it receives no further
        // calls.
        if (this == null)
        {
            args.User.UnregisterInitializedParseChangedListener(OnParseInitialized);
            return;
        }

        Debug.Log("Performed silent login.");
    }
    
    private void Start()
    {
        Load();
    }
    
    #endregion
}
