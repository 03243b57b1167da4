using UnityEngine;

/// <summary>
/// A layer of a map chapter: moves with the scroll (or turns, for a rotating layer) and gives its
/// waypoints their depth
/// </summary>
public class MapLayer : ActualMapElement
{
    private const int DepthStep = 10;

    [SerializeField]
    private bool enableRotation;

    [SerializeField]
    private bool customRotation;

    private bool initialized;

    public bool EnableRotation
    {
        get { return enableRotation; }
    }

    public bool CustomRotation
    {
        get { return customRotation; }
    }

    public int Depth { get; private set; }

    public MapChapter Chapter
    {
        get { return transform.FindParent<MapChapter>(); }
    }

    /// <summary>
    /// Turns the layer one degree each time the scroll passes a whole percent
    /// </summary>
    public void CustomRotate()
    {
        elementCurrentRotation += CalculateRotation();
        transform.SetLocalEulerZ(elementCurrentRotation);
    }

    public void Initialize()
    {
        if (initialized)
            return;

        initialized = true;

        InitScrollerVertical(enableRotation && customRotation);
        elementCurrentRotation = elementStartRotation;
    }

    /// <summary>
    /// Sets the depth of this layer and of its waypoints, returns the next free depth
    /// </summary>
    public int SetDepth(int depth)
    {
        Depth = depth;

        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.depth = depth;

        foreach (Waypoint waypoint in GetComponentsInChildren<Waypoint>(true))
        {
            if (waypoint.Layer == this)
                waypoint.SetDepth(depth);
        }

        return depth + DepthStep;
    }
}
