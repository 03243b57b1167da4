using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Describes a candy that, when matched, will grant its corresponding score to the global score.
/// Accepts an optional parameter on initialization with the index of its colour.
/// Defining the index, we force the item to be prototyped.</summary>
public class ColorItem : ItemBehaviour
{
	/// <summary>Initialization for candies.</summary>
	/// <param name="parameters">Colour.</param>
	public override void Activate(params string[] parameters)
	{
    SubContentType previousSubType = this.Item.ContentType.SubType;

		base.Activate(parameters);
		this.ProcessParameters(parameters);
		
		// ContentType has been overriden by the parameters?
		if (this.ContentTypeOverriden)
		{
      // Set the new ContentType and its animation
			this.Item.ContentType = this.ContentTypeOverride;
		}
		else
		{
			// If none, pick a random color
			if (previousSubType == SubContentType.None)
			{
				// Get a random color from the ones available in this level
				previousSubType = SubContentTypeExtension.GetWildcardValues(SubContentType.AllColors, GamePlay.CurrentLevelData.Colors).GetRandom();
			}

			this.Item.ContentType = new ContentType(this.Item.ContentType.MainType, previousSubType);
		}

		ScoreValue = ScoreValues.Match;
		RefreshSprite();
	}

	/// <summary>Unity's Awake.</summary>
	protected override void Awake()
	{
		base.Awake();

		ItemType = ItemType.ColorItem;
	}

	/// <summary>Common deactivation.</summary>
	public override void Deactivate()
	{
		base.Deactivate();

		ContentTypeOverride = null;
	}

	/// <summary>EP1.0.</summary>
	public override IEnumerator ProcessMatch()
	{
		// Do match action
		Singleton<MissionManager>.Instance.AddScore(ScoreValues.Match, MissionType.Score);
		yield return StartCoroutine(ProcessCommonMatch());
	}

	/// <summary>EP1.0.</summary>
	public override void PostProcessMatch()
	{
		base.PostProcessMatch();

		if (!this.ContentTypeOverriden)
		{
			// Give the item a new random colour
			this.Item.SetRandomColorType();
		}
	}

	/// <summary>EP1.0.</summary>
	/// <param name="parameters">Parameters.</param>
	protected override void ProcessParameters(params string[] parameters)
	{
		if (parameters.Length > 0)
		{
			// The parameter is offset by one unit from the SubContentType values
			SubContentType requestedColour = (SubContentType)(int.Parse(parameters[0]) + 1);

			if (SubContentTypeExtension.GetWildcardValues(SubContentType.AllColors).Contains(requestedColour))
			{
				this.ContentTypeOverride = new ContentType(MainContentType.Color, requestedColour);
			}
			else
			{
				Debug.LogWarning("Passed a parameter with undefined behaviour to a ColorItem, check the level definition");
			}
		}
	}
}
