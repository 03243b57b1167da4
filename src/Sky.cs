using UnityEngine;

/// <summary>
/// The sky above the last released chapter; its pivot marks the top of the map
/// </summary>
public class Sky : MonoBehaviour
{
    [SerializeField]
    private Transform globalTopPivot;

    public Transform GlobalTopPivot
    {
        get { return globalTopPivot; }
    }
}
