using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Defines the spreading behaviour of a set of IViral items
/// </summary>
/// <typeparam name="T"></typeparam>
[Serializable]
public class ViralityController<T> where T : IViral {

	protected static List<T> ManagedObjects = new List<T>();

	#region Properties

	protected static int SpreadCountdown { get; set; }
	protected static int SpreadRate { get; set; }

	protected static bool CountdownReset { get; set; }

	[SerializeField] protected ViralSettings settings;
	protected ViralSettings Settings
	{
		get { return settings; }
		set { settings = value; }
	}

	protected MonoBehaviour ControllerManager;

	// Manual initialize flag to ensure everything is initialized at once before any checking is done
	protected bool Initialized { get; set; }
	#endregion

	#region Methods
	public virtual void Initialize() {
		// Only initialize once
		if (Initialized)
			return;

		// Initialize controller manager
		ControllerManager = Singleton<GamePlay>.Instance;

		// Set the spread countdown to the user defined interval
		SpreadCountdown = Settings.SpreadInterval;
		SpreadRate = Settings.SpreadInterval;

		// Start being actively managed by the singleton
		Singleton<GamePlay>.Instance.onMoveFinishedHandler += Tick;

		Initialized = true;
	}

	/// <summary>
	/// Register the specified viralObject.
	/// </summary>
	/// <param name="viralObject">Viral object.</param>
	public static void Register(T viralObject) {
		ManagedObjects.RemoveAll(managedObject => managedObject.Equals(null));
		ManagedObjects.Add(viralObject);
	}

	/// <summary>
	/// Resets the spread countdown.
	/// </summary>
	public static void ResetCountdown() {
		CountdownReset = true;
	}

	protected virtual void Tick() {
		Initialize();

		// Check if countdown has been reset
		if (CountdownReset) {
			SpreadCountdown = SpreadRate;
			CountdownReset = false;
		} else {
			SpreadCountdown--;
		}

		if (SpreadCountdown == 0) {
			TriggerSpread();
			SpreadCountdown = SpreadRate;
		} else {
			TriggerGrowth();
		}
	}

	protected virtual void TriggerGrowth() {
		foreach(T managedObject in ManagedObjects)
			managedObject.Grow();
	}

	protected virtual void TriggerSpread() {
		foreach(T managedObject in ManagedObjects)
			managedObject.Spread();
	}

	/// <summary>
	/// Unregister the specified viralObject.
	/// </summary>
	/// <param name="viralObject">Viral object.</param>
	public static void Unregister(T viralObject) {
		ManagedObjects.Remove(viralObject);
	}
	#endregion
}
