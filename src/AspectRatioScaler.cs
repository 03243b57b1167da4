/*
 * Multiplies local x and y scale by the relative aspect ratio once at start and sets z scale to 1.
 */
using UnityEngine;

public class AspectRatioScaler : MonoBehaviour
{

    private void Start()
    {
        Vector3 startScale = this.transform.localScale;

        this.transform.SetLocalScale(Settings.RelativeAspectRatio * startScale.x,
            Settings.RelativeAspectRatio * startScale.y,
            1);
    }
}
