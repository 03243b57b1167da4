/*
 * Shown while a Facebook login runs. After it shows, it listens for current-user changes and calls
 * Login. A failed login opens the connection-failed panel under this panel's parent. When the new
 * user's Parse data initializes, the map scene loads unless loadMapScene is false. Each handler
 * unregisters itself once the panel has been destroyed.
 */
using UnityEngine;

public class ConnectingFacebookPanel : Panel {
	
	#region PRIVATE FIELDS
	
	private ConnectionFailedPanel connectionFailedPanel;
	private UserManager userManager;
	
	private bool pressedCancel;
	/// <summary>
	/// Defaults to true. Only the Show overload taking a bool changes it, and the value carries
	/// over to later shows.
	/// </summary>
	private bool loadMapScene = true;
	
	#endregion
	
	#region PRIVATE METHODS
	
	
	protected override void Initialize() {
		if(Initialized) {
			return;
		}
		
		base.Initialize();
		
		GlobalController globalController = GlobalController.Instance;
		connectionFailedPanel = globalController.ConnectionFailedPanel;
		userManager = globalController.UserManager;
		userManager.FacebookWrapper.RegisterLoginListener(OnLoggedIn);
	}
	
	protected override void OnAfterShow() {
		base.OnAfterShow();
		
		userManager.RegisterCurrentUserChangedListener(OnCurrentUserChanged);
		userManager.Login();
	}
	
	private void OnCurrentUserChanged(object sender, UserDataChangedArgs args) {
		if(this == null) {
			userManager.UnregisterCurrentUserChangedListener(OnCurrentUserChanged);
			return;
		}
		
		// Chains the next step by listening for the new user's Parse initialization.
		args.User.RegisterInitializedParseChangedListener(OnParseInitialized);
	}
	
	private void OnLoggedIn(object sender, LoggedInArgs args) {
		if(this == null) {
			userManager.FacebookWrapper.UnregisterLoginListener(OnLoggedIn);
			return;
		}
		
		if(!args.Success) {
			connectionFailedPanel.Show(Parent, ConnectionFailedPanel.Facebook);
		}
	}
	
	private void OnParseInitialized(object sender, UserDataChangedArgs args) {
		if(this == null) {
			args.User.UnregisterInitializedParseChangedListener(OnParseInitialized);
			return;
		}
		
		if(loadMapScene) {
			GlobalController.Instance.LoadMapScene(false);
		}
	}
	
	#endregion
	
	#region PUBLIC METHODS
	
	/// <summary>
	/// Called when the user pressed the cancel button.
	/// </summary>
	public void OnPressCancel() {
		// pressedCancel is never reset, so only the first cancel on this instance has any effect.
		if(pressedCancel) {
			return;
		}
		
		pressedCancel = true;
		userManager.AbortConnection();
		
		GlobalController globalController = GlobalController.Instance;
		// The coroutine runs on GlobalController rather than this panel, so it isn't stopped when
		// the reload disables or destroys the panel.
		globalController.StartCoroutine(globalController.TransitionLoad(Application.loadedLevelName, true));
	}
	
	/// <summary>
	/// Shows this panel and notifies userManager with specified parameters.
	/// </summary>
	/// <param name="parent">The parent of this panel.</param>
	/// <param name="loadMapScene">The loadMapScene bool argument for UserManager.</param>
	public void Show(Panel parent, bool loadMapScene) {
		this.loadMapScene = loadMapScene;
		
		Show(parent);
	}
	
	#endregion
}
