/*
 * Maps direction enum values to grid offsets, link distances and orientations, and back from
 * vectors. The offsets array is indexed by the enum's integer value, so its order must match the
 * enum's declaration order. Index 0 is the zero vector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CardinalDirectionExtension
{
    private static Dictionary<CardinalDirection, Orientation> orientations;

    private static Vector2[] offsets = { new Vector2(0, 0), new Vector2(0, 1),
                                         new Vector2(1, 1), new Vector2(1, 0),
                                         new Vector2(1, -1), new Vector2(0, -1),
                                         new Vector2(-1, -1), new Vector2(-1, 0),
                                         new Vector2(-1, 1)
                                       };

    static CardinalDirectionExtension()
    {
        orientations = new Dictionary<CardinalDirection, Orientation>()
        {
            {CardinalDirection.North, Orientation.Vertical},
            {CardinalDirection.East, Orientation.Horizontal},
            {CardinalDirection.South, Orientation.Vertical},
            {CardinalDirection.West, Orientation.Horizontal}
        };
    }

    /// <summary>
    /// Gets the distance between two nodes if the link is in this direction
    /// </summary>
    public static int GetAdjacentDistance(this CardinalDirection direction)
    {
        if (direction == CardinalDirection.None) { return 0; }
        // Odd values give 1 and even values give 2. For example, value 1 with offset (0,1) gives
        // 1, and value 2 with offset (1,1) gives 2.
        return (2 - (int)direction % 2);
    }

    public static CardinalDirection GetDirection(this Vector2 vector)
    {
        // Both sides are normalized, so (0,3) matches (0,1) and (2,2) matches (1,1). Returns -1
        // when nothing matches.
        Vector2 direction = vector.normalized;
        int index = Array.FindIndex(offsets, offset => offset.normalized == direction);
        return (CardinalDirection)index;
    }

    public static int GetIndex(this CardinalDirection direction)
    {
        if (direction == CardinalDirection.None)
        {
            return -1;
        }

        // Shifts values down by one so the first direction after None gets index 0.
        return (int)direction - 1;
    }

    public static Vector2 GetOffset(this CardinalDirection direction)
    {
        return offsets[(int)direction];
    }

    public static Orientation GetOrientation(this CardinalDirection direction)
    {
        // Only the four directions in the dictionary have an orientation. Any other value throws
        // KeyNotFoundException.
        return orientations[direction];
    }

    public static CardinalDirection Invert(this CardinalDirection direction)
    {
        // Negates the offset and looks it up again. For example, (0,1) becomes (0,-1), which is
        // index 5.
        return GetDirection(-direction.GetOffset());
    }
}
