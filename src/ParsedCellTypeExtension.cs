using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Class that allows you to extend ParsedCellType behaviour</summary>
public static class ParsedCellTypeExtension
{
	/// <summary>Links the <see cref="ParsedCellType"/> enum with the relative "sub-enum"</summary>
	private static readonly Dictionary<ParsedCellType, Enum> cellEnumType;

	// Static constructor
	static ParsedCellTypeExtension()
	{
		cellEnumType = new Dictionary<ParsedCellType, Enum>()
		{
			{ ParsedCellType.None, ParsedCellType.None },
			{ ParsedCellType.Arrow, DecorationType.Arrow },
			{ ParsedCellType.BabyBuddy, ItemType.BabyBuddy },
			{ ParsedCellType.ColorItem, ItemType.ColorItem },
			{ ParsedCellType.Fang, ItemType.Fang },
			{ ParsedCellType.LotusFlower, ItemType.LotusFlower },
			{ ParsedCellType.MultiColor, ItemType.Multicolor },
			{ ParsedCellType.Mud, ResidentType.Mud },
			{ ParsedCellType.Nest, DecorationType.Nest },
			{ ParsedCellType.StraightBomb, ItemType.StraightBomb },
			{ ParsedCellType.Vine, ResidentType.Vine },
			{ ParsedCellType.Collectable, ItemType.Collectable }
		};
	}

	/// <summary>Gets the initialization type of a <see cref="ParsedCellType"/> value.</summary>
	/// <returns>The <see cref="Enum"/> value associated to the <see cref="ParsedCellType"/>.</returns>
	/// <param name="type">Type.</param>
	public static Enum GetInitializationType(this ParsedCellType type)
	{
		Enum etype = ParsedCellType.None;

		if (!cellEnumType.TryGetValue(type, out etype))
		{
			Debug.LogError("ParsedCellType not defined: " + type);
			etype = ParsedCellType.None;
		}

		return etype;
	}
}
