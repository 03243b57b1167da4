/*
 * Shows one prize from the serialized prizes array and runs a caller-supplied callback when the
 * panel hides. Initialize indexes prizes by PrizeType, and a later entry with the same type
 * replaces an earlier one. SetPrize reads that index. It therefore needs Initialize to have run,
 * and it throws KeyNotFoundException for a type missing from prizes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BonusPrizePanel : Panel {
	#region SERIALIZED FIELDS

	[Header("Prize data")]
	[SerializeField] private UISprite prizeSprite;
	[SerializeField] private UILabel prizeLabel;
	
	[SerializeField] private MiniGamePrize[] prizes;

	#endregion
	
	#region PRIVATE FIELDS

	private MiniGamePrize currentprize;
	private Action onHideCallback;
	private Dictionary<MiniGamePrizeType, MiniGamePrize> prizeByType; 
	#endregion

	#region PUBLIC METHODS

	/// <summary>
	/// Shows the panel.
	/// </summary>
	/// <param name="onHideCallback">The hide callback.</param>
	public void Show(Action onHideCallback) {
		// The callback is kept until another Show overload replaces it.
		this.onHideCallback = onHideCallback;
		Show();
	}
	
	/// <summary>
	/// Shows the panel.
	/// </summary>
	/// <param name="parent">The parent.</param>
	/// <param name="onHideCallback">The hide callback.</param>
	public void Show(Panel parent, Action onHideCallback) {
		this.onHideCallback = onHideCallback;
		Show(parent);
	}

	public void SetPrize(MiniGamePrizeType prizeType)
	{
		Debug.Log("SetPrize: " + prizeType);
		currentprize = prizeByType[prizeType];
		prizeSprite.spriteName = currentprize.SpriteName;
		prizeSprite.MakePixelPerfect();
		prizeLabel.text = currentprize.PanelLabel;
	}
	#endregion

	#region PRIVATE METHODS

	protected override void Initialize() {
		if (Initialized) {
			return;
		}
		
		base.Initialize();

		prizeByType = new Dictionary<MiniGamePrizeType, MiniGamePrize>();
		foreach (var prize in prizes) 
		{
			prizeByType[prize.PrizeType] = prize;
		}
	}
	
	protected override void OnBeforeHide() {
		base.OnBeforeHide();
		
		// Not cleared after running, so every later hide calls the same callback again until a new
		// one is set.
		if (onHideCallback != null) {
			onHideCallback();
		}
	}
	#endregion
}
