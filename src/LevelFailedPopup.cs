/*
 * Level-failed popup that at Start scales itself to 0.6 of its size times the relative aspect
 * ratio and sets its label font size to 100.
 */
using UnityEngine;

public class LevelFailedPopup : Panel
{
    [SerializeField]
    private UILabel label;

    [SerializeField]
    private Transform iconPivot;

    public LevelFailedPopup()
    {
    }

    private void Start()
    {
        this.Initialize();
        Vector3 localScale = base.transform.localScale;
        base.transform.SetLocalScale(Settings.RelativeAspectRatio * localScale.x * 0.6f, Settings.RelativeAspectRatio * localScale.y * 0.6f, 1f);
        this.label.fontSize = 100;
    }
}
