using UnityEngine;

/// <summary>Helpers for the row/column orientation of a move.</summary>
public static class OrientationExtension
{
	/// <summary>Horizontal or Vertical, at random.</summary>
	public static Orientation GetRandom()
	{
		return Random.value < 0.5f ? Orientation.Horizontal : Orientation.Vertical;
	}

	/// <summary>The vector component the orientation moves along: 0 (x) for Horizontal, 1 (y) for Vertical.</summary>
	public static int GetAxisIndex(this Orientation orientation)
	{
		return orientation == Orientation.Vertical ? 1 : 0;
	}

	public static Orientation GetPerpendicular(this Orientation orientation)
	{
		switch (orientation)
		{
			case Orientation.Horizontal:
				return Orientation.Vertical;
			case Orientation.Vertical:
				return Orientation.Horizontal;
			default:
				return orientation;
		}
	}

	/// <summary>East/West for Horizontal, North/South for Vertical; positive is East or North.</summary>
	public static CardinalDirection GetDirection(this Orientation orientation, bool positive)
	{
		switch (orientation)
		{
			case Orientation.Horizontal:
				return positive ? CardinalDirection.East : CardinalDirection.West;
			case Orientation.Vertical:
				return positive ? CardinalDirection.North : CardinalDirection.South;
			default:
				return CardinalDirection.None;
		}
	}
}
