/*
 * Persists a snapshot of the offline flag, current scene and a status type to PlayerPrefs and
 * mirrors it in an in-memory dictionary. Save clears the old keys, writes new ones, then calls
 * Load so the getters see them. Load runs Initialize first, which sets the controller references
 * that Save and LoadScene need, so Load must run before either of them. Scene and Type fall back
 * to None when nothing is loaded.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatusHandler : MonoBehaviour
{
	/// <summary>
	/// Filled only by Load: scene and type are boxed ints and offline is a boxed bool, which the
	/// getters cast back.
	/// </summary>
	private Dictionary<PlayerPreference, object> status;

	private GlobalController globalController;

	private UserManager userManager;

	private bool initialized;

	public SceneType Scene
	{
		get
		{
			if (status != null && status.ContainsKey(PlayerPreference.StatusScene))
			{
				return (SceneType)(int)status[PlayerPreference.StatusScene];
			}
			return SceneType.None;
		}
	}

	public StatusType Type
	{
		get
		{
			if (status != null && status.ContainsKey(PlayerPreference.StatusType))
			{
				return (StatusType)(int)status[PlayerPreference.StatusType];
			}
			return StatusType.None;
		}
	}

	public bool FailedActivation
	{
		get
		{
			return PlayerPreferenceExtension.GetBool(PlayerPreference.StatusFailedActivation, false);
		}
		set
		{
			PlayerPreferenceExtension.SetBool(PlayerPreference.StatusFailedActivation, value);
			PlayerPrefs.Save();
		}
	}

	public void Activate()
	{
	}

	public void Clear(bool save = false)
	{
		PlayerPreferenceExtension.Delete(PlayerPreference.StatusOffline);
		PlayerPreferenceExtension.Delete(PlayerPreference.StatusScene);
		PlayerPreferenceExtension.Delete(PlayerPreference.StatusType);
		// The setter saves PlayerPrefs immediately, so this key is persisted even when save is
		// false.
		FailedActivation = false;
		if (save)
		{
			PlayerPrefs.Save();
		}
	}

	private void Initialize()
	{
		if (!initialized)
		{
			initialized = true;
			status = new Dictionary<PlayerPreference, object>();
			globalController = Singleton<GlobalController>.Instance;
			userManager = globalController.UserManager;
			// Runs once, on first initialization, wiping any stored status.
			if (Singleton<Settings>.Instance.ClearStatus)
			{
				Clear(true);
			}
		}
	}

	public bool IsOffline()
	{
		// An absent entry, for example when nothing was stored, counts as offline.
		if (!status.ContainsKey(PlayerPreference.StatusOffline))
		{
			return true;
		}
		return (bool)status[PlayerPreference.StatusOffline];
	}

	public bool IsStored()
	{
		return PlayerPreferenceExtension.Exists(PlayerPreference.StatusOffline);
	}

	public void Load()
	{
		Initialize();
		// Clearing first keeps stale values out when no status is stored.
		status.Clear();
		if (!IsStored())
		{
			Debug.Log("[Status] No status stored.");
			return;
		}
		status.Add(PlayerPreference.StatusOffline, PlayerPreferenceExtension.GetBool(PlayerPreference.StatusOffline, true));
		status.Add(PlayerPreference.StatusScene, PlayerPreferenceExtension.GetInt(PlayerPreference.StatusScene, 0));
		status.Add(PlayerPreference.StatusType, PlayerPreferenceExtension.GetInt(PlayerPreference.StatusType, 0));
	}

	public void LoadScene()
	{
		FailedActivation = false;
		switch (Scene)
		{
		case SceneType.Intro:
			globalController.LoadIntroScene(false, false);
			break;
		case SceneType.MapScreen:
			globalController.LoadMapScene(false);
			break;
		default:
			Debug.LogWarning("Invalid scene stored on status: " + Scene);
			globalController.LoadIntroScene(false, false);
			break;
		}
	}

	public void Save(StatusType statusType)
	{
		Clear();
		if (userManager == null || userManager.CurrentUser == null)
		{
			Debug.LogWarning("Current User not found, skipping StatusHandler.Save");
			return;
		}
		// A Connect status always stores false; any other type copies the current user's flag.
		PlayerPreferenceExtension.SetBool(PlayerPreference.StatusOffline, (statusType == StatusType.Connect) ? false : userManager.CurrentUser.Offline);
		PlayerPreferenceExtension.SetInt(PlayerPreference.StatusScene, (int)globalController.CurrentScene);
		PlayerPreferenceExtension.SetInt(PlayerPreference.StatusType, (int)statusType);
		PlayerPrefs.Save();
		// Reloads so the getters reflect the values just written.
		Load();
	}

	public override string ToString()
	{
		// A null dictionary short-circuits to true without calling IsOffline.
		return string.Format("[Status] Offline: {0}; Scene: {1}; Type: {2}", status == null || IsOffline(), Scene, Type);
	}
}
