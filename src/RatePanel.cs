/*
 * Asks the player to rate the app at set level steps and stops asking once they have rated.
 * Progress is kept in two player preferences: a rated flag and the level of the last postponed
 * prompt.
 */
using System;
using UnityEngine;

public class RatePanel : Panel
{
	private GlobalController globalController;

	protected override void Initialize()
	{
		base.Initialize();
		this.globalController = Singleton<GlobalController>.Instance;
	}

	public void LaunchRatePanel()
	{
		// A stored value of 1 means the player already pressed Rate, so the panel is never shown
		// again.
		if (PlayerPreferenceExtension.GetInt(PlayerPreference.RateApp, 0) == 1)
		{
			return;
		}
		if (this.ValidateAttempt())
		{
			this.Show(Singleton<MapSceneController>.Instance.MapUIPanel);
		}
	}

	protected override void OnAfterHide()
	{
		base.OnAfterHide();
		// Preferences written by RateApp or RescheduleRate are saved to disk when the panel
		// finishes hiding.
		PlayerPrefs.Save();
	}

	public void RateApp()
	{
		Application.OpenURL("market://details?id=com.example.puzzlegame");
		PlayerPreferenceExtension.SetInt(PlayerPreference.RateApp, 1);
		this.Hide();
	}

	/// <summary>
	/// The prompt is due exactly ten levels after the last postponement. With nothing stored, the
	/// base becomes -4, so the first prompt falls on level 6. A player who postpones at level 6 is
	/// asked again at level 16. Because the check is an exact match, a level that is skipped over
	/// never triggers the prompt.
	/// </summary>
	private bool ValidateAttempt()
	{
		int currentLevel = this.globalController.CurrentLevel;
		int lastAttempt = PlayerPreferenceExtension.GetInt(PlayerPreference.RateAttempt, 0);
		if (lastAttempt == 0)
		{
			lastAttempt = -4;
		}
		int nextAttempt = lastAttempt + 10;
		return currentLevel.Equals(nextAttempt);
	}

	public void RescheduleRate()
	{
		PlayerPreferenceExtension.SetInt(PlayerPreference.RateAttempt, this.globalController.CurrentLevel);
		this.Hide();
	}
}
