/*
 * Shows either the with-extension or the without-extension heart layout, following the current
 * user's hearts extension, and refreshes on user switches and on data changes of the current user.
 * It also exposes the sibling HeartBar and HeartTimer. These are looked up lazily on first access,
 * so they can be read before Start.
 */
using UnityEngine;

public class HeartSystem : MonoBehaviour
{
	private HeartBar heartBar;
	public HeartBar HeartBar
	{
		get
		{
			InitializeInternals();
			return heartBar;
		}
	}
	
	private HeartTimer heartTimer;
	public HeartTimer HeartTimer
	{
		get
		{
			InitializeInternals();
			return heartTimer;
		}
	}

	[SerializeField] private GameObject withExtension;
	[SerializeField] private GameObject withoutExtension;

	private bool initialized;
	private bool initializedInternals;
	private UserManager userManager;
	
	private void Initialize()
	{
		if (initialized)
		{
			return;
		}
		
		initialized = true;
		userManager = Singleton<GlobalController>.Instance.UserManager;
		userManager.RegisterCurrentUserChangedListener(OnCurrentUserChanged);
		userManager.CurrentUser.RegisterUserChangedListener(OnUserDataChanged);
	}
		
	public void InitializeInternals()
	{
		if (initializedInternals)
		{
			return;
		}

		initializedInternals = true;
		
		heartBar = GetComponent<HeartBar>();
		heartTimer = GetComponent<HeartTimer>();
	}
	
	void OnCurrentUserChanged(object sender, UserDataChangedArgs args)
	{
		if (this == null)
		{
			userManager.UnregisterCurrentUserChangedListener(OnCurrentUserChanged);
		}
		else
		{			
			// Unregisters first, so a user this handler already listens to is not subscribed
			// twice.
			args.User.UnregisterUserChangedListener(OnUserDataChanged);
			args.User.RegisterUserChangedListener(OnUserDataChanged);
			UpdateStructure();
		}
	}
	
	void OnUserDataChanged(object sender, UserDataChangedArgs args)
	{
		// Events from a user who is no longer current drop this handler; this takes the place of
		// removing it from the old user at switch time.
		if (this == null || !args.User.IsCurrentUser)
		{
			args.User.UnregisterUserChangedListener(OnUserDataChanged);
		}
		else
		{
			UpdateStructure();
		}
	}
	
	void Start()
	{
		Initialize();
		UpdateStructure();
	}
	
	private void UpdateStructure()
	{
		// The two layouts are toggled as opposites, so exactly one of them is active.
		bool heartsExtension = userManager.CurrentUser.Inventory.HeartsExtension;
		
		withExtension.SetActive(heartsExtension);
		withoutExtension.SetActive(!heartsExtension);
	}
}
