using System.Collections.Generic;
using UnityEngine;

/// <summary>A set of cells matched together (a line, merged lines, or a disposable group built by an item).</summary>
public class MatchGroup
{
	private readonly List<Cell> matches = new List<Cell>();

	public MatchGroup()
	{
		Minimum = 0;
		GroupTypeSound = AudioType.None;
	}

	public MatchGroup(params Item[] items) : this()
	{
		foreach (Item item in items)
		{
			Add(item);
		}
	}

	public MatchGroup(IEnumerable<Item> items) : this()
	{
		foreach (Item item in items)
		{
			Add(item);
		}
	}

	/// <summary>The matched cells.</summary>
	public List<Cell> Matches
	{
		get { return matches; }
	}

	public ContentType GroupType { get; set; }

	public AudioType GroupTypeSound { get; set; }

	/// <summary>The fewest cells this group needs to count as a match.</summary>
	public int Minimum { get; set; }

	/// <summary>Adds the cell the item is currently over.</summary>
	public void Add(Item item)
	{
		if (item != null && item.CurrentCell != null)
		{
			matches.AddExclusive(item.CurrentCell);
		}
	}

	/// <summary>If the other group shares a cell with this one and has the same sub type (colour), takes its cells in.</summary>
	public bool MergeOnMatch(MatchGroup other)
	{
		if (other == null || other == this)
		{
			return false;
		}

		// The same line seen from a bomb (Bomb, X) and from a colour item (Color, X) is one group.
		bool compatible = GroupType == null || other.GroupType == null || GroupType.SubType == other.GroupType.SubType;
		if (!compatible)
		{
			return false;
		}

		bool shared = false;
		foreach (Cell cell in other.matches)
		{
			if (matches.Contains(cell))
			{
				shared = true;
				break;
			}
		}
		if (!shared)
		{
			return false;
		}

		matches.AddExclusiveRange(other.matches);
		Minimum = Mathf.Max(Minimum, other.Minimum);
		if (GroupType == null)
		{
			GroupType = other.GroupType;
		}
		if (GroupTypeSound == AudioType.None)
		{
			GroupTypeSound = other.GroupTypeSound;
		}
		return true;
	}

	/// <summary>Fills each matched cell's Collateral with the cells its item takes along in this match.</summary>
	public void CalculateCollateral()
	{
		foreach (Cell cell in matches)
		{
			if (cell.Item == null)
			{
				continue;
			}

			List<Cell> collateral = cell.Item.GetCollateralByMatch(this);
			collateral.Remove(cell);
			cell.Collateral.AddExclusiveRange(collateral);
		}
	}
}
