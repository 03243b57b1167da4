/*
 * Floats a score text over a matched cell, scaled up with combo size; Initialize must give it the
 * cell before Show is called.
 */
using UnityEngine;

public class MatchScoreText : MonoBehaviour
{
    [SerializeField] private UILabel label;

    private Cell cell;

    [SerializeField] private float perComboScaling = 0.2f;
    [SerializeField] private float maxScaling = 3f;
    private float depthOffset = -1000f;

    public void Initialize(Cell cell)
    {
        this.cell = cell;
        label.alpha = 0f;
    }

    public void Show(string text, int comboAmount)
    {
        // Each combo step adds perComboScaling. With the defaults, combo 3 gives 1.6, and combo 15
        // gives 4, which is clamped to 3.
        float scale = 1f + (comboAmount * perComboScaling);
        scale = Mathf.Clamp(scale, 1f, maxScaling);

        transform.position = cell.transform.position;
        transform.SetLocalZ(transform.localPosition.z + depthOffset);
        transform.localScale = Vector3.one * scale;
        label.text = text;

        label.GetComponent<Animation>().Play();
    }
}
