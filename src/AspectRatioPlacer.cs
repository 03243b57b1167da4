/*
 * Moves an object once at start by multiplying its local x, y or both by the screen's relative
 * aspect ratio, keeping z. With a ratio of 1.2, x = 100 becomes 120.
 */
using UnityEngine;

public class AspectRatioPlacer : MonoBehaviour
{
    [SerializeField] private bool horizontal = true;
    [SerializeField] private bool vertical = true;

    [SerializeField] private bool overrideWebPosition;
    [SerializeField] private Vector3 webPosition;

    private void Start()
    {
        Vector3 startPosition = this.transform.localPosition;

        this.transform.SetLocalPosition(this.horizontal ? Settings.RelativeAspectRatio * startPosition.x : startPosition.x,
            this.vertical ? Settings.RelativeAspectRatio * startPosition.y : startPosition.y,
            startPosition.z);
    }
}
