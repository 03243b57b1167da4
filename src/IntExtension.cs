/// <summary>Integer helpers.</summary>
public static class IntExtension
{
	/// <summary>Wraps any value onto the eight directions 1..8 (0 is Northwest, 9 is North again).</summary>
	public static CardinalDirection ToCardinalDirection(this int value)
	{
		return (CardinalDirection)((((value - 1) % 8) + 8) % 8 + 1);
	}
}
