/*
 * Shared static state for touch input: whether input is blocked, whether a swipe has locked an
 * orientation, the detected and official swipe directions, and per-cell orientation locks that
 * IsCellLocked checks.
 */
using System;
using System.Collections.Generic;

public static class InputFlags
{
    static InputFlags()
    {
        AbortUnlockInput = false;
        LockedInputCells = new Dictionary<Cell, Orientation>();
    }

    public static bool AbortUnlockInput { get; set; }
    public static bool BlockedInput { get; set; }
    public static bool LockedInputOrientation { get; set; }

    public static Dictionary<Cell, Orientation> LockedInputCells { get; private set; }

    /// <summary>
    /// True only while input is not blocked and an orientation has been locked.
    /// </summary>
    public static bool MoveOngoing
    {
        get { return !BlockedInput && LockedInputOrientation; }
    }

    public static Orientation MovementOrientation { get; set; }

    public static CardinalDirection OfficialSwipeDirection { get; set; }
    public static CardinalDirection DetectedSwipeDirection { get; set; }

    public static string DebugString
    {
        get
        {
            return String.Format("Input Blocked: {0}\nOrientation Locked: {1}\nDetectedDirection: {2}\nOfficialDirection: {3}",
                BlockedInput,
                LockedInputOrientation,
                DetectedSwipeDirection,
                OfficialSwipeDirection);
        }
    }

    /// <summary>
    /// Returns false when the requested orientation is None or the cell has no entry. Otherwise the
    /// cell is locked if its stored orientation shares any flag with the requested one or with
    /// Orientation.Both.
    /// </summary>
    public static bool IsCellLocked(Cell cell, Orientation lockOrientation)
    {
        bool isLocked = false;
        if (lockOrientation != Orientation.None)
        {
            Orientation orientation;
            if (LockedInputCells.TryGetValue(cell, out orientation))
            {
                isLocked = ((orientation & lockOrientation) != Orientation.None ||
                            (orientation & Orientation.Both) != Orientation.None);
            }
        }
        return isLocked;
    }
}
