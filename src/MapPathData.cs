using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The saved bezier handles of the path that leaves one waypoint
/// </summary>
[System.Serializable]
public class MapPathData
{
    [SerializeField]
    private string key;

    [SerializeField]
    private List<Vector3> handles = new List<Vector3>();

    public MapPathData()
    {
    }

    public MapPathData(string key)
    {
        this.key = key;
    }

    public string Key
    {
        get { return key; }
    }

    /// <summary>
    /// The saved local position of a handle (0 or 1), or the fallback when none was saved
    /// </summary>
    public Vector3 GetHandlePosition(int index, Vector3 fallback)
    {
        return index < handles.Count ? handles[index] : fallback;
    }

    public void SetHandlePosition(int index, Vector3 position)
    {
        while (handles.Count <= index)
        {
            handles.Add(Vector3.zero);
        }

        handles[index] = position;
    }
}
