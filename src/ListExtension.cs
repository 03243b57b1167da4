using System.Collections.Generic;
using UnityEngine;

/// <summary>List helpers used by the board: items of cells, exclusive adds, random picks and edge cells.</summary>
public static class ListExtension
{
	/// <summary>The items held by the cells, skipping empty cells.</summary>
	public static List<Item> GetItems(this List<Cell> cells)
	{
		List<Item> items = new List<Item>();
		foreach (Cell cell in cells)
		{
			if (cell != null && cell.Item != null)
			{
				items.Add(cell.Item);
			}
		}
		return items;
	}

	/// <summary>Adds the value unless the list already holds it.</summary>
	public static void AddExclusive<T>(this List<T> list, T value)
	{
		if (!list.Contains(value))
		{
			list.Add(value);
		}
	}

	/// <summary>Adds each value the list does not hold yet.</summary>
	public static void AddExclusiveRange<T>(this List<T> list, IEnumerable<T> values)
	{
		foreach (T value in values)
		{
			list.AddExclusive(value);
		}
	}

	/// <summary>A random element (default when empty), optionally taken out of the list.</summary>
	public static T GetRandom<T>(this List<T> list, bool remove = false)
	{
		if (list.Count == 0)
		{
			return default(T);
		}

		int index = Random.Range(0, list.Count);
		T value = list[index];
		if (remove)
		{
			list.RemoveAt(index);
		}
		return value;
	}

	public static bool ContainsFast<T>(this List<T> list, T value)
	{
		return list.IndexOf(value) >= 0;
	}

	/// <summary>The cells lying furthest towards the direction (the leading side of a group of cells).</summary>
	public static List<Cell> GetEdges(this List<Cell> cells, CardinalDirection direction)
	{
		List<Cell> edges = new List<Cell>();
		if (direction == CardinalDirection.None || cells.Count == 0)
		{
			return edges;
		}

		Vector2 offset = direction.GetOffset();
		float best = float.MinValue;
		foreach (Cell cell in cells)
		{
			best = Mathf.Max(best, Vector2.Dot(cell.GridPosition, offset));
		}
		foreach (Cell cell in cells)
		{
			if (Vector2.Dot(cell.GridPosition, offset) == best)
			{
				edges.Add(cell);
			}
		}
		return edges;
	}
}
