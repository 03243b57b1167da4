/*
 * Small level-complete popup that plays the mobile jump animation on its icon and a completion
 * sound on activation. At Start it scales itself to 0.6 of its size times the relative aspect
 * ratio and sets the label font size to 100.
 */
using UnityEngine;

public class LevelCompletePopup : Panel
{
    [SerializeField]
    private UILabel label;

    [SerializeField]
    private Transform iconPivot;

    [SerializeField]
    private Animation iconAnimation;

    [SerializeField]
    private AnimationClip jumpAnimationMobile;

    [SerializeField]
    private AnimationClip jumpAnimationWeb;

    public LevelCompletePopup()
    {
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        this.iconAnimation.clip = this.jumpAnimationMobile;
        this.iconAnimation.Play();
        Singleton<SoundManager>.Instance.Play(AudioType.BabyBuddyLevelComplete);
    }

    private void Start()
    {
        this.Initialize();
        Vector3 localScale = base.transform.localScale;
        base.transform.SetLocalScale(Settings.RelativeAspectRatio * localScale.x * 0.6f, Settings.RelativeAspectRatio * localScale.y * 0.6f, 1f);
        this.label.fontSize = 100;
    }
}
