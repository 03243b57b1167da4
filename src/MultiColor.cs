/*
 * A multicolour item whose match clears cells chosen by what it was matched with.
 * GetPossibleContentTypes offers a MultiColor type for each neighbour's colour so the matcher can
 * pair it with that colour. GetCollateralByMatch then reads the group's resulting type to pick
 * both the cells to clear and the sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MultiColor : ItemBehaviour
{
	public override bool CountsForItemCreation
	{
		get { return false; }
	}

	public override void Activate(params string[] parameters)
	{
		base.Activate(parameters);
		ScoreValue = ScoreValues.Match;
		RefreshSprite();
	}

	protected override void Awake()
	{
		base.Awake();
		ItemType = ItemType.Multicolor;
	}

	public override void Deactivate()
	{
	}

	public override List<Cell> GetCollateralByMatch(MatchGroup group)
	{
		ContentType matchType = group.GroupType;
		if (group.GroupType == null || group.GroupType.MainType == MainContentType.None)
		{
			Debug.LogWarning("Invoked GetCellsAffectedByMatch before the group had a type");
			return base.GetCollateralByMatch(group);
		}

		List<Cell> list;

		// Two multicolours clear every colour item, bomb, multicolour and collectable on the grid,
		// minus the multicolours in this group.
		if (matchType.MainType == MainContentType.MultiColor)
		{
			group.GroupTypeSound = AudioType.MultiColourWithBomb;
			list = Grid.GetCellList(ItemType.ColorItem, ItemType.StraightBomb, ItemType.Multicolor, ItemType.Collectable);
			foreach (var cell in group.Matches)
			{
				if (cell.Item != null && cell.Item.Type == ItemType.Multicolor)
				{
					list.Remove(cell);
				}
			}
			// Its own cell is removed so the item is not listed as its own collateral.
			list.Remove(Item.CurrentCell);
		}
		else if (matchType.MainType == MainContentType.Bomb)
		{
			group.GroupTypeSound = AudioType.MultiColourWithBomb;

			List<SubContentType> colors = new List<SubContentType>();
			// A typeless bomb group carries no colour. Colours instead come from the straight
			// bombs in the group whose line runs through this cell, each colour taken once.
			if (group.GroupType.SubType == SubContentType.Typeless)
			{
				foreach (Cell cell in group.Matches)
				{
					if (cell.Item.Type == ItemType.StraightBomb)
					{
						StraightBomb b = cell.Item.GetBehaviour<StraightBomb>(ItemType.StraightBomb);
						if (cell.GetNeighborChain(b.Orientation, false, false).Contains(Item.CurrentCell))
						{
							colors.AddExclusive(cell.LastItem.ContentType.SubType);
						}
					}
				}
			}
			else
			{
				colors.AddExclusive(group.GroupType.SubType);
			}

			if (colors.Count == 0)
			{
				Debug.LogWarning("No valid color found for multicolor's bomb generation.");
				return new List<Cell>();
			}

			list = new List<Cell>();
			foreach (SubContentType subType in colors)
			{
				ContentType actualType = new ContentType(MainContentType.Bomb, subType);
				ContentTypeData actualTypeData = Item.GetContentTypeData(actualType);

				// Every plain item of each matched colour gets a bomb look oriented along the
				// current movement, e.g. a horizontal move gives the colour's sprite name plus
				// Hor. Each such item also pulls in its whole line in that same orientation.
				string spriteName = InputFlags.MovementOrientation == Orientation.Horizontal ? "Hor" : "Vert";
				spriteName = actualTypeData.SpriteName + spriteName;

				var colorItemItems = Grid.GetCellList(new ContentType(MainContentType.Color, subType), actualType);
				var bombIndirectMatch = new List<Cell>();
				foreach (Cell cell in colorItemItems)
				{
					if (cell.Item.Type != ItemType.StraightBomb)
					{
						cell.Item.SetSprite(spriteName,null);
						bombIndirectMatch.AddExclusiveRange(cell.GetNeighborChain(InputFlags.MovementOrientation, false, false));
					}
				}
				
				colorItemItems.AddExclusiveRange(bombIndirectMatch);
				list.AddExclusiveRange(colorItemItems);
			}

			list.Remove(Item.CurrentCell);
		}
		else
		{
			// Any other type clears every colour item and bomb that shares the group's colour.
			group.GroupTypeSound = AudioType.MultiColourWithColour;
			list = Grid.GetCellList(new ContentType(MainContentType.Color, group.GroupType.SubType),
				new ContentType(MainContentType.Bomb, group.GroupType.SubType));
		}

		return list;
	}

	public override List<ContentType> GetPossibleContentTypes()
	{
		List<ContentType> list = new List<ContentType>();
		// Add self type, should always match with at least itself
		list.Add(Item.ContentType);

		// Check for adjacent contents and add them going in all 4 directions.
		Cell curr = Item.CurrentCell;
		// Adds a MultiColor type for each neighbour whose item has a colour, so this item can
		// match as that colour; duplicate colours are dropped.
		for (int i = (int)CardinalDirection.North; i <= (int)CardinalDirection.West; i += 2)
		{
			Cell neighbor = curr.GetAdjacentNeighbor((CardinalDirection)i);
			if (neighbor != null && neighbor.Item != null)
			{
				var type = neighbor.Item.ContentType;
				if (type.SubType != SubContentType.None)
				{
					list.AddExclusive(new ContentType(MainContentType.MultiColor, type.SubType));
				}
			}
		}
		
		return list;
	}

	public override void OnBoardChanged(ref List<MatchGroup> disposableGroups)
	{

	}


	public override IEnumerator ProcessMatch()
	{
		yield return StartCoroutine(ProcessCommonMatch());
	}
}
