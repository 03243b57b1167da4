/*
 * Shows the current user's lives as a row of Heart icons. On Start it subscribes to user switches
 * and to data changes of the current user. Each event takes the heart list from one of two child
 * containers, chosen by the user's hearts extension, then fills the first CurrentLives hearts and
 * empties the rest. AddHeart adds a life through the life data and redraws.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeartBar : MonoBehaviour
{
	public UserLifeData LifeData { get; private set; }
	
	[SerializeField] private Transform heartsWithExtension;
	[SerializeField] private Transform heartsWithoutExtension;

	public bool IsFull
	{
		get
		{
			// Full once current lives reach or exceed the maximum. Reading this before Setup has
			// assigned LifeData throws.
			return LifeData.CurrentLives >= LifeData.MaxLives;
		}
	}
	
	private List<Heart> hearts;
	
	private UserManager userManager;

	private UserData currentUser;
	
	private bool initialized;
	
	public void AddHeart()
	{
		LifeData.AddLife(true, true);
		UpdateHearts();
	}

	void Awake()
	{
		hearts = new List<Heart>();
	}

	private void Initialize()
	{
		if (initialized)
		{
			return;
		}

		initialized = true;
		userManager = Singleton<GlobalController>.Instance.UserManager;
		userManager.RegisterCurrentUserChangedListener(OnCurrentUserChanged);
		currentUser = userManager.CurrentUser;
		currentUser.RegisterUserChangedListener(OnUserDataChanged);
		
		// When the screen is at most 0.625 as wide as it is tall (10:16 portrait, for example),
		// the extension row is narrowed. The Pivot transform that FindParent returns gets 85%
		// width, and each heart gets 85% height.
		if (Camera.main.aspect <= 0.625f)
		{
			heartsWithExtension.FindParent("Pivot").SetLocalScaleX(.85f);
			foreach (Transform heart in heartsWithExtension)
			{
				heart.SetLocalScaleY(.85f);
			}
		}
		
		Setup();
		UpdateHearts();
	}
	
	void OnCurrentUserChanged(object sender, UserDataChangedArgs args)
	{
		// Unity's overloaded null check is true once this component is destroyed, so a stale
		// subscription removes itself on its next call instead of touching destroyed objects.
		if (this == null)
		{
			userManager.UnregisterCurrentUserChangedListener(OnCurrentUserChanged);
		}
		else
		{
			// Moves the data subscription from the previous user to the new one, so only changes
			// to the current user's data redraw the bar.
			if (currentUser != null)
			{
				currentUser.UnregisterUserChangedListener(OnUserDataChanged);
			}

			currentUser = args.User;
			currentUser.RegisterUserChangedListener(OnUserDataChanged);
			
			Setup();
			UpdateHearts();
		}
	}
	
	void OnUserDataChanged(object sender, UserDataChangedArgs args)
	{
		if (this == null)
		{
			args.User.UnregisterUserChangedListener(OnUserDataChanged);
		}
		else
		{
			Setup();
			UpdateHearts();
		}
	}
	
	void Setup()
	{
		LifeData = currentUser.LifeData;

		bool heartsExtension = currentUser.Inventory.HeartsExtension;
		var heartsParent = heartsExtension ? heartsWithExtension : heartsWithoutExtension;

		// Cleared first so that switching containers leaves no hearts from the other one.
		hearts.Clear();

		foreach (Transform child in heartsParent)
		{
			hearts.Add(child.GetComponent<Heart>());
		}
	}

	void Start()
	{
		Initialize();
	}
	
	private void UpdateHearts()
	{	
		if (LifeData != null)
		{
			// Only MaxLives hearts are updated, capped at the number of icons; icons beyond
			// MaxLives keep their old state. With MaxLives 5, CurrentLives 3 and 5 icons, hearts 0
			// to 2 fill and hearts 3 and 4 empty.
			int heartIterations = LifeData.MaxLives;
			
			if (hearts.Count < LifeData.MaxLives)
			{
				Debug.LogWarning("The user has more lives than available UI hearts.");
				heartIterations = hearts.Count;
			}
			
			for (int currentHeartIndex = 0; currentHeartIndex < heartIterations; currentHeartIndex++)
			{
				if (currentHeartIndex < LifeData.CurrentLives)
				{
					hearts[currentHeartIndex].Fill();
				}
				else
				{
					hearts[currentHeartIndex].Empty();
				}
			}
		}
	}
}
