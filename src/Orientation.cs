/*
 * Orientation flags where Both is its own bit, 4, rather than Horizontal | Vertical.
 */
using System;

[Flags]
public enum Orientation
{
    None = 0,
    Horizontal = 1,
    Vertical = 2,
    Both = 4
}
