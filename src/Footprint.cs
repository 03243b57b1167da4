using UnityEngine;

/// <summary>
/// Represents a footprint of one of the animals that walk arround in the map
/// </summary>
public class Footprint
{
    /// <summary>
    /// Represents a reference to the <see cref="Transform"/> of this object
    /// </summary>
    public Transform Transform { get; private set; }

    /// <summary>
    /// Represents the "speed" that it appears in the path of the animal 
    /// and as a flag to know when it has to be shown
    /// </summary>
    public float Threshold { get; set; }

    /// <summary>
    /// Sprite controlling the visibility of the footprint
    /// </summary>
    private UISprite sprite;

    /// <summary>
    /// Initializes a new footprint object
    /// </summary>
    /// <param name="transform"></param>
    /// <param name="threshold"></param>
    public Footprint(Transform transform, float threshold)
    {
        Transform = transform;
        Threshold = threshold;

        //Sets the sprite reference
        sprite = transform.GetComponent<UISprite>();

        SetVisible(false);
    }

    /// <summary>
    /// Sets the visible state of the footprint
    /// </summary>   
    public void SetVisible(bool visible)
    {
        sprite.enabled = visible;
    }
}
