/*
 * Offers the remove-ads purchase on chosen levels of the map screen, and can send the player on to
 * the gold panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RemoveAdsPanel : Panel
{
	[SerializeField]
	private List<int> showOnLevels;

	private GlobalController globalController;

	/// <summary>
	/// Built once in Initialize, so changes to showOnLevels after that still count, because the
	/// list is read on each call.
	/// </summary>
	private Predicate<int> showCondition;

	[SerializeField]
	private UILabel title;

	[SerializeField]
	private UILabel text;

	private MapSceneController mapSceneController;

	protected override void Initialize()
	{
		base.Initialize();
		this.globalController = Singleton<GlobalController>.Instance;
		this.mapSceneController = Singleton<MapSceneController>.Instance;
		// All three must hold: the level is in showOnLevels, the user is not a paid user, and the
		// build is not a web player. For example, with showOnLevels {10, 20}, an unpaid user at
		// level 10 sees the panel, and one at level 11 does not.
		this.showCondition = ((int level) => this.showOnLevels.Contains(level) && !this.globalController.UserManager.CurrentUser.Inventory.PaidUser && !Application.isWebPlayer);
	}

	public void ShowConditional()
	{
		int currentLevel = this.globalController.CurrentLevel;
		if (this.showCondition(currentLevel))
		{
			this.Show(this.mapSceneController.MapUIPanel);
		}
	}

	public void OnPressLater()
	{
		this.Hide();
	}

	public void OnPressOK()
	{
		// The panel hides before the gold panel opens over the same map UI parent.
		this.HideReopen(false);
		this.mapSceneController.GoldPanel.Show(this.mapSceneController.MapUIPanel);
	}
}
