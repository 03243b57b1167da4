/*
 * Counts down to the next refilled life and shows the remaining time as m:ss on two labels, one
 * for each heart layout. On Start it subscribes to the current user and requests a time sync from
 * that user's life data, and TimeSynced sets the countdown from the elapsed time. Update counts
 * down each frame while lives are below the maximum. When the countdown reaches zero it adds a
 * heart through HeartBar and restarts, and at full lives it clears the label.
 */
using UnityEngine;
using System;
using System.Collections;

public class HeartTimer : MonoBehaviour
{
	public HeartBar HeartBar { get; private set; }
	
	[SerializeField] private UILabel timerLabelWithExtension;
	[SerializeField] private UILabel timerLabelWithoutExtension;

	public string TimerText
	{
		get
		{
			return timerLabelWithExtension.text;
		}
		private set
		{
			timerLabelWithExtension.text = value;
			timerLabelWithoutExtension.text = value;
		}
	}

	private float heartRefillRate = 1800f; //half of one hour
	public float HeartRefillRate
	{
		get
		{
			return heartRefillRate;
		}
		private set
		{
			heartRefillRate = value;
		}
	}
	
	/// <summary>
	/// MaxValue marks "not synced yet": Update does nothing while the countdown is above the refill
	/// rate.
	/// </summary>
	private float timeToNextHeart = float.MaxValue;
	public float TimeToNextHeart
	{
		get
		{
			return timeToNextHeart;
		}
		set
		{
			timeToNextHeart = value;
		}
	}
	
	private bool initialized;
	private IEnumerator timerCoroutine = null;
	private UserManager UserManager{ get; set; }
	private UserData CurrentUser{ get; set; }	
	private UserLifeData LifeData{ get; set; }
	
	void Awake()
	{
		TimerText = string.Empty;
		HeartBar = GetComponent<HeartBar>();
	}
	
	void Start()
	{
		Initialize();
	}
	private void Initialize()
	{
		if (initialized)
		{
			return;
		}
		
		initialized = true;
		UserManager = Singleton<GlobalController>.Instance.UserManager;
		UserManager.RegisterCurrentUserChangedListener(OnCurrentUserChanged);
		CurrentUser = UserManager.CurrentUser;
		CurrentUser.RegisterUserChangedListener(OnUserDataChanged);
		CurrentUser.LifeData.TimeSynced += OnTimeSynced;
		// Subscribing before the request means a TimeSynced raised during this call is still
		// received.
		UserManager.CurrentUser.LifeData.TimeSync(false);
		HeartRefillRate = Singleton<GlobalController>.Instance.HeartRefillRate;
	}
		
	void OnCurrentUserChanged(object sender, UserDataChangedArgs args)
	{
		if (this == null)
		{
			UserManager.UnregisterCurrentUserChangedListener(OnCurrentUserChanged);
		}
		else
		{
			if (CurrentUser != null)
			{
				CurrentUser.UnregisterUserChangedListener(OnUserDataChanged);
				CurrentUser.LifeData.TimeSynced -= OnTimeSynced;
			}

			CurrentUser = args.User;
			CurrentUser.RegisterUserChangedListener(OnUserDataChanged);
			CurrentUser.LifeData.TimeSynced += OnTimeSynced;
		}
	}
	
	/// <summary>
	/// Only cleans up after destruction; the handler does no redrawing because Update reads the
	/// life data every frame.
	/// </summary>
	void OnUserDataChanged(object sender, UserDataChangedArgs args)
	{
		if (this == null)
		{
			args.User.UnregisterUserChangedListener(OnUserDataChanged);
		}
	}
	
	void OnTimeSynced(object sender, TimeSyncEventArgs args)
	{
		TimeSpan elapsedTime = args.ElapsedTime;
		HeartRefillRate = Singleton<GlobalController>.Instance.HeartRefillRate;
		
		// The remainder is the progress toward the next heart. With a rate of 1800 s and 4000 s
		// elapsed, 400 s have passed, so 1400 s remain.
		var elapsedModHeartRefillRate = (float)(elapsedTime.TotalSeconds % HeartRefillRate);
		TimeToNextHeart = HeartRefillRate - elapsedModHeartRefillRate;
	}
	
	void Update()
	{
		if (CurrentUser.LifeData == null || TimeToNextHeart > HeartRefillRate)
		{
			return;
		}
		
		if (CurrentUser.LifeData.CurrentLives < CurrentUser.LifeData.MaxLives)
		{
			if (TimeToNextHeart > 0)
			{
				TimeToNextHeart -= Time.deltaTime;
				
				// Clamping at 0 turns a countdown that dips below zero on its last frame into
				// 0:00. For example, 125.7 s gives 2 minutes and 5 seconds, shown as 2:05.
				int minutes = Mathf.FloorToInt(Mathf.Clamp(TimeToNextHeart / 60f, 0, float.PositiveInfinity));
				int seconds = Mathf.FloorToInt(Mathf.Clamp(TimeToNextHeart - (minutes * 60), 0, float.PositiveInfinity));
				
				TimerText = string.Format("{0:0}:{1:00}", minutes, seconds);
			}
			else
			{
				// Restarting from the full rate discards any amount the countdown went below zero.
				TimeToNextHeart = HeartRefillRate;
				HeartBar.AddHeart();
			}
		}
		else
		{
			// At full lives the countdown is held at the full rate, so the next lost life starts a
			// whole interval unless a later sync resets it.
			TimerText = string.Empty;
			TimeToNextHeart = HeartRefillRate;
		}
	}
}
