using UnityEngine;

/// <summary>
/// A stop of the avatar on the map (a level button or a blocker), with the path to the next stop
/// </summary>
public abstract class Waypoint : MonoBehaviour
{
    [SerializeField]
    private int level;

    [SerializeField]
    private UISprite currentLevelGlow;

    private BezierCurveWithFootprints pathToNextLevel;

    /// <summary>
    /// The level of this stop: from 1 for a level button, the index of the level it holds back for a blocker
    /// </summary>
    public int Level
    {
        get { return level; }
        protected set { level = value; }
    }

    /// <summary>
    /// The path from this stop to the next one, kept on this object or one of its children
    /// </summary>
    public BezierCurveWithFootprints PathToNextLevel
    {
        get
        {
            if (pathToNextLevel == null)
                pathToNextLevel = GetComponentInChildren<BezierCurveWithFootprints>(true);
            return pathToNextLevel;
        }
    }

    public bool PathInUse { get; set; }

    public MapLayer Layer
    {
        get { return transform.FindParent<MapLayer>(); }
    }

    public UISprite CurrentLevelGlow
    {
        get { return currentLevelGlow; }
    }

    public virtual void Activate()
    {
    }

    /// <summary>
    /// Lays the path from this stop to the next one (none after the last stop)
    /// </summary>
    public virtual void Initialize(MapData data, Waypoint next)
    {
        if (next != null)
            PathToNextLevel.Initialize(data.GetPathData(this), transform, next.transform);
    }

    public virtual void OnReached()
    {
    }

    public virtual void SetDepth(int depth)
    {
        currentLevelGlow.depth = depth + 1;
    }

    public void SetGlow(bool glow)
    {
        currentLevelGlow.enabled = glow;
    }
}
