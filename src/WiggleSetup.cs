using UnityEngine;

/// <summary>
/// Holds two interval values and two smoothing values in a mutable struct, so each copy is
/// independent and setting a property on a copy leaves the original unchanged.
/// </summary>
public struct WiggleSetup
{
    private float interval1;
    private float interval2;
    private float smooth1;
    private float smooth2;

    public WiggleSetup(float interval1, float interval2, float smooth1, float smooth2)
    {
        this.interval1 = interval1;
        this.interval2 = interval2;
        this.smooth1 = smooth1;
        this.smooth2 = smooth2;
    }

    public float Interval1
    {
        get { return interval1; }
        set { interval1 = value; }
    }

    public float Interval2
    {
        get { return interval2; }
        set { interval2 = value; }
    }

    public float Smooth1
    {
        get { return smooth1; }
        set { smooth1 = value; }
    }

    public float Smooth2
    {
        get { return smooth2; }
        set { smooth2 = value; }
    }
}
