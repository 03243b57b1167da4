using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A chapter of the map (ten levels of one landscape) made of layers
/// </summary>
public class MapChapter : MonoBehaviour
{
    [SerializeField]
    private MapChapterType type;

    [SerializeField]
    private bool released = true;

    private List<MapLayer> layers;
    private BezierCurveWithFootprints[] paths;

    public MapChapterType Type
    {
        get { return type; }
    }

    public bool Released
    {
        get { return released; }
    }

    public Transform TopPivot { get; set; }

    public void Initialize()
    {
        if (layers != null)
            return;

        layers = new List<MapLayer>();

        foreach (MapLayer layer in GetComponentsInChildren<MapLayer>(true))
        {
            if (layer.Chapter == this)
            {
                layer.Initialize();
                layers.Add(layer);
            }
        }

        paths = GetComponentsInChildren<BezierCurveWithFootprints>(true);
    }

    /// <summary>
    /// Gives the layers their depths from the specified one up, returns the next free depth
    /// </summary>
    public int SetDepth(int depth)
    {
        foreach (MapLayer layer in layers)
        {
            depth = layer.SetDepth(depth);
        }

        return depth;
    }

    /// <summary>
    /// Puts every footprint above the layer it lies in
    /// </summary>
    public void RefreshFootprints()
    {
        foreach (BezierCurveWithFootprints path in paths)
        {
            path.AdjustDepth();
        }
    }
}
