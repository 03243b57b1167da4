using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bezier curve with animated feet prints
/// </summary>
public class BezierCurveWithFootprints : BezierCurve
{
    /// Parent folders containing all footprints groups
    [SerializeField]
    private Transform[] footprintFolders;

    /// <summary>
    /// All footprints
    /// </summary>
    private List<Footprint> footprints;

    #region Unity methods

    /// <summary>
    /// Adjust depth of the footprints based on the 
    /// <see cref="MapLayer"/> where this object is located
    /// </summary>
    public void AdjustDepth()
    {
        //Get one of the footprint (each one have a slightly different
        //position than the others)
        foreach (var footprint in footprintFolders)
        {
            MapLayer layer = footprint.FindParent<MapLayer>();
            //Ignore the components if they aren't located inside a <see cref="MapLayer"/> object
            if (layer == null)
                continue;

            int depth = layer.Depth + 5;

            //Get all footprints
            foreach (Transform childFootprint in footprint)
            {
                //Adjust the depth of each one of the footprint
                UISprite sprite = childFootprint.GetComponent<UISprite>();
                if (sprite != null)
                    sprite.depth = depth;
            }
        }
    }

    /// <summary>
    /// Calculate the threshold of the footprints
    /// </summary>   
    public void CalculateFootprintThresholds()
    {
        foreach (Footprint footprint in footprints)
        {
            float offset = 0;
            float offsetDelta = 0.01f;

            float shortestDistance = float.MaxValue; 

            for (float index = 0.0f; index < 1; index += offsetDelta)
            {                
                //Get the point defined by the index
                Vector3 point = CalculatePoint(index);

                //Calculates the distance between the foodtprint and that point
                float distance = Vector3.Distance(footprint.Transform.position, point);

                //Check if the current distance is the shortest one for now (if yes
                //found the closest point in the curve to the actual footprint)
                if (distance < shortestDistance)
                {
                    shortestDistance = distance;                   
                    offset = index;
                }
            }

            //Initialize the footprint threshold
            footprint.Threshold = offset;
        }

        //Sort the list by threshold
        footprints.Sort((x, y) => x.Threshold.CompareTo(y.Threshold));
    }

    /// <summary>
    /// Draw a yellow line relating the footprints with 
    /// their respectives points in the curve
    /// </summary>   
    private void DrawFootprintThresholds()
    {
        if (footprints != null)
        {
            Gizmos.color = Color.yellow;

            foreach (Footprint footprint in footprints)
            {
                Gizmos.DrawLine(footprint.Transform.position, CalculatePoint(footprint.Threshold));
            }
        }
    }

    /// <summary>
    /// Creates the footprints and initialize them
    /// </summary>   
    public override void Initialize(MapPathData data, Transform start, Transform end)
    {
        //Initialize the curve
        base.Initialize(data, start, end);

        //Initialize the footprints
        InitializeFootprints();
    }

    /// <summary>
    /// Initialize the footprints
    /// </summary>   
    private void InitializeFootprints()
    {
        footprints = new List<Footprint>();

        //Create all footprints
        foreach (var footprint in footprintFolders)
        {
            foreach (Transform childFootprint in footprint)
            {
                footprints.Add(new Footprint(childFootprint, 0));
            }
        }

        CalculateFootprintThresholds();
    }

    /// <summary>
    /// Unity OnDrawGizmos method
    /// </summary>   
    protected override void OnDrawGizmos()
    {
        base.OnDrawGizmos();
        DrawFootprintThresholds();
    }

    /// <summary>
    /// Sets the depth of the footprints
    /// </summary>
    public void SetDepth(int depth)
    {
        //Search in every footprint of the scene and put the specified depth in
        //them
        foreach (var footprint in footprintFolders)
        {
            foreach (Transform childFootprint in footprint)
            {
                UISprite sprite = childFootprint.GetComponent<UISprite>();
                if (sprite != null)
                    sprite.depth = depth;
            }
        }
    }

    /// <summary>
    /// Set the threshold based in the delta time passed
    /// </summary>   
    public void SetFootprintThreshold(float deltaTime)
    {
        if (footprints == null)
            return;

        foreach (Footprint footprint in footprints)
        {
            footprint.SetVisible(deltaTime > footprint.Threshold);
        }
    }

    /// <summary>
    /// Set the visibility of the curve
    /// </summary>   
    public void SetVisible(bool visible)
    {
        if (footprints == null)
            return;

        foreach (Footprint footprint in footprints)
        {
            footprint.SetVisible(visible);
        }
    }

    #endregion
}
