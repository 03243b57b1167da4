using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The paths of the map: one entry of bezier handles per waypoint
/// </summary>
public class MapData : ScriptableObject
{
    [SerializeField]
    private List<MapPathData> paths = new List<MapPathData>();

    /// <summary>
    /// The path data of the waypoint, made empty on first use
    /// </summary>
    public MapPathData GetPathData(Waypoint waypoint)
    {
        string key = waypoint.GetType().Name + " " + waypoint.Level;

        foreach (MapPathData path in paths)
        {
            if (path.Key == key)
                return path;
        }

        MapPathData data = new MapPathData(key);
        paths.Add(data);
        return data;
    }
}
