/*
 * A straight bomb that clears the line through its cell in its set orientation and shows a sprite
 * built from its colour and that orientation. Parameters can fix both the colour and the
 * orientation. Without them, Activate keeps the item's colour or draws a random level colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StraightBomb : ItemBehaviour
{
	private static Dictionary<Orientation, string> spriteNames = new Dictionary<Orientation, string>()
	{
		{Orientation.Horizontal, "Hor"},
		{Orientation.Vertical, "Vert"}
	};

	private Orientation orientation;

	public Orientation Orientation
	{
		get { return orientation; }
		// Setting the orientation redraws the sprite, so the None set in Awake leaves the sprite
		// untouched.
		set
		{
			orientation = value;
			RefreshSprite();
		}
	}

	public override void Activate(params string[] parameters)
	{
		// Read before ProcessParameters can overwrite the content type.
		var original = Item.ContentType.SubType;
		base.Activate(parameters);
		ProcessParameters(parameters);
		
		if (ContentTypeOverriden)
		{
			Item.ContentType = ContentTypeOverride;
		}
		else
		{
			if (original == SubContentType.None)
			{
				// A colourless bomb gets a random colour from the level's colours.
				original = SubContentType.AllColors.GetWildcardValues(GamePlay.CurrentLevelData.Colors).GetRandom();
			}

			this.Item.ContentType = new ContentType(this.Item.ContentType.MainType, original);
		}

		ScoreValue = ScoreValues.Match;
	}

	protected override void Awake()
	{
		base.Awake();
		ItemType = ItemType.StraightBomb;
		Orientation = Orientation.None;
	}

	public override void Deactivate()
	{
		base.Deactivate();
		ContentTypeOverride = null;
	}

	public override List<Cell> GetCollateralByMatch(MatchGroup group)
	{
		// Returns the whole row or column through its cell, chosen by Orientation.
		return Item.CurrentCell.GetNeighborChain(Orientation, false, false);
	}

	public override void OnBoardChanged(ref List<MatchGroup> disposableGroups)
	{
	}

	public override IEnumerator ProcessCollateral()
	{
		// When hit as collateral, the bomb is processed as a full match.
		yield return StartCoroutine(ProcessMatch());
	}

	protected override void ProcessParameters(string[] parameters)
	{
		if (parameters.Length > 0)
		{
			// The first parameter is offset by one, so "0" gives the SubContentType with value 1.
			// Activate then applies the override copy.
			SubContentType subType = (SubContentType)(int.Parse(parameters[0]) + 1);
			this.Item.ContentType = new ContentType(MainContentType.Bomb, subType);
			ContentTypeOverride = new ContentType(this.Item.ContentType);
			if (parameters.Length > 1)
			{
				Orientation = (Orientation)int.Parse(parameters[1]);
			}
		}
	}

	public override void RefreshSprite()
	{
		// With no orientation there is no sprite suffix, so no sprite is set.
		if (Orientation != Orientation.None)
		{
			var data = Item.GetContentTypeData(this.Item.ContentType);
			string spriteName = data.SpriteName + spriteNames[Orientation];
			Item.SetSprite(spriteName, data.SpriteAtlas);
		}
	}

	private List<Cell> SortCollateral()
	{
		List<Cell> sorted = new List<Cell>(Item.CurrentCell.Collateral);
		sorted.Sort(
		    (x, y) => {
				var origin = Item.CurrentCell.GridPosition;
				float dist1 = x.GridPosition.CalculateEuclideanDistance(origin);
				float dist2 = y.GridPosition.CalculateEuclideanDistance(origin);
				if (dist1 > dist2)
				{
					return 1;
				}
				else if (dist1 < dist2)
				{
					return -1;
				}
				else
				{
					return 0;
				}
		    });

		for (int i = sorted.Count - 1; i >= 0; i--)
		{
			if (sorted[i].Processed)
			{
				sorted.RemoveAt(i);
			}
		}

		return sorted;
	}
}
