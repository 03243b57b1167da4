using UnityEngine;

/// <summary>Grid-position helpers on Vector2 (GetDirection lives in CardinalDirectionExtension).</summary>
public static class VectorExtension
{
	public static int CalculateManhattanDistance(this Vector2 from, Vector2 to)
	{
		return Mathf.RoundToInt(Mathf.Abs(to.x - from.x) + Mathf.Abs(to.y - from.y));
	}

	public static float CalculateEuclideanDistance(this Vector2 from, Vector2 to)
	{
		return Vector2.Distance(from, to);
	}

	/// <summary>Rounds each component to the nearest whole number.</summary>
	public static Vector2 RoundToInt(this Vector2 vector)
	{
		return new Vector2(Mathf.RoundToInt(vector.x), Mathf.RoundToInt(vector.y));
	}

	/// <summary>Rounds the position and wraps it into [min, max] on each axis, so each row and column is a ring.</summary>
	public static Vector2 RoundClamp(this Vector2 vector, float minX, float maxX, float minY, float maxY)
	{
		return new Vector2(Wrap(Mathf.RoundToInt(vector.x), Mathf.RoundToInt(minX), Mathf.RoundToInt(maxX)),
		                   Wrap(Mathf.RoundToInt(vector.y), Mathf.RoundToInt(minY), Mathf.RoundToInt(maxY)));
	}

	private static int Wrap(int value, int min, int max)
	{
		int size = max - min + 1;
		if (size <= 0)
		{
			return min;
		}
		return min + (((value - min) % size) + size) % size;
	}
}
