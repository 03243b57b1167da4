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
        Vector3 vector3 = base.transform.localScale;
        Transform transforms = base.transform;
        float relativeAspectRatio = Settings.RelativeAspectRatio * vector3.x * 0.6f;
        vector3 = base.transform.localScale;
        transforms.SetLocalScale(relativeAspectRatio, Settings.RelativeAspectRatio * vector3.y * 0.6f, 1f);
        this.label.fontSize = 100;
    }
}
