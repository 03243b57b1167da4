/*
 * Displays one reward word at a time over the play area, chosen either directly by identifier or
 * as the best word for a combo count. Initialize indexes all child RewardWord objects by
 * identifier and hides them. Show then activates the chosen word, records the background and
 * animation options, and positions the panel before the base Show runs. OnBeforeShow applies those
 * options to the glow, the background and the transition effects. Static flags expose whether a
 * word is on screen and can switch word display off globally.
 */
using ExtensionHelpers;
using System.Collections.Generic;
using UnityEngine;

public class RewardWordPanel : Panel
{
	/// <summary>
	/// Static, so it is shared by every instance. It is set true after a word is shown and cleared
	/// when the panel finishes hiding.
	/// </summary>
	public static bool WordShowing = false;

	public static bool RewardWordsEnabled = true;

	public static bool ComboWordsEnabled = true;

	[SerializeField]
	private Transform backgroundGraphicRoot;

	[SerializeField]
	private UISprite glowGraphic;

	private Dictionary<RewardWordIdentifier, RewardWord> wordByIdentifier;

	private bool showBackground;

	private RewardWordIdentifier wordIdentifier;

	private Transform playArea;

	private bool playAnimation = true;

	protected override void Initialize()
	{
		if (base.Initialized)
		{
			return;
		}
		base.Initialize();
		this.wordByIdentifier = new Dictionary<RewardWordIdentifier, RewardWord>();
		RewardWord[] words = base.transform.GetComponentsInChildren<RewardWord>(true);
		for (int i = 0; i < words.Length; i++)
		{
			RewardWord rewardWord = words[i];
			// If two children share an identifier, the later one in the hierarchy replaces the
			// earlier one in the dictionary.
			this.wordByIdentifier[rewardWord.Identifier] = rewardWord;
			rewardWord.Initialize();
		}
		this.playArea = Singleton<GamePlay>.Instance.BoardRoot.transform;
		this.Reset();
	}

	protected override void OnAfterHide()
	{
		base.OnAfterHide();
		RewardWordPanel.WordShowing = false;
	}

	protected override void OnBeforeShow()
	{
		base.OnBeforeShow();
		// Reads the identifier stored by Show. An identifier with no matching child throws
		// KeyNotFoundException here and in Show.
		RewardWord rewardWord = this.wordByIdentifier[this.wordIdentifier];
		rewardWord.enabled = true;
		this.glowGraphic.transform.SetLocalScaleX(rewardWord.GlowScale.x);
		rewardWord.SetOpacity(1f);
		Color color = this.glowGraphic.color;
		color.a = 0.87f;
		this.glowGraphic.color = color;
		// The glow and the background are alternatives: the glow is drawn only when the background
		// is off.
		this.glowGraphic.enabled = !this.showBackground;
		this.backgroundGraphicRoot.gameObject.SetActive(this.showBackground);
		// Without animation, both transitions scale over 1 second. With animation, the show uses
		// the animation clip and the hide still scales, with a 0.1 second popup duration.
		if (!this.playAnimation)
		{
			this.PopupDuration = 1f;
			this.showTransitionEffect.SetType(PanelTransitionEffectType.Scale);
			this.hideTransitionEffect.SetType(PanelTransitionEffectType.Scale);
		}
		else
		{
			this.PopupDuration = 0.1f;
			this.showTransitionEffect.SetType(PanelTransitionEffectType.AnimationClip);
			this.hideTransitionEffect.SetType(PanelTransitionEffectType.Scale);
		}
	}

	private void Reset()
	{
		foreach (RewardWord word in this.wordByIdentifier.Values)
		{
			word.gameObject.SetActive(false);
		}
		this.backgroundGraphicRoot.gameObject.SetActive(false);
	}

	public void Show(RewardWordIdentifier identifier, bool withBackground = false, bool withAnimation = true, bool centerOnPlayArea = true)
	{
		if (!RewardWordPanel.RewardWordsEnabled)
		{
			return;
		}
		// Every word is deactivated first, so only the requested word is active when the panel
		// opens.
		this.Reset();
		this.playAnimation = withAnimation;
		this.showBackground = withBackground;
		this.wordIdentifier = identifier;
		this.wordByIdentifier[identifier].gameObject.SetActive(true);
		// The panel's x is matched to the board root's world x, or set to 0 when not centering.
		// Other axes are left unchanged.
		base.transform.SetX((!centerOnPlayArea) ? 0f : this.playArea.position.x);
		this.Show();
		RewardWordPanel.WordShowing = true;
	}

	/// <summary>
	/// Picks the word with the largest nonzero ComboCount that does not exceed comboCount. For
	/// example, with words at 3, 5 and 8 and a combo of 6, the word at 5 is chosen. If no word
	/// qualifies, nothing is shown.
	/// </summary>
	public void Show(int comboCount, bool withBackground = false, bool withAnimation = true, bool centerOnPlayArea = true)
	{
		if (!RewardWordPanel.ComboWordsEnabled)
		{
			return;
		}
		RewardWordIdentifier identifier = RewardWordIdentifier.None;
		int highestComboCount = int.MinValue;
		foreach (RewardWord word in this.wordByIdentifier.Values)
		{
			if (word.ComboCount != 0)
			{
				if (comboCount >= word.ComboCount && word.ComboCount > highestComboCount)
				{
					highestComboCount = word.ComboCount;
					identifier = word.Identifier;
				}
			}
		}
		if (identifier != RewardWordIdentifier.None)
		{
			this.Show(identifier, withBackground, withAnimation, centerOnPlayArea);
		}
	}
}
