/*
 * Stretches only the local x scale by the relative aspect ratio at start, keeping y and setting z
 * to 1.
 */
using UnityEngine;

public class AspectRatioStretcher : MonoBehaviour
{
    private void Start()
    {
        Vector3 startScale = this.transform.localScale;

        this.transform.SetLocalScale(Settings.RelativeAspectRatio * startScale.x,
            startScale.y,
            1f);
    }
}
