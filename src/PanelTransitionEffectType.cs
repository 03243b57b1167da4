/// <summary>
/// Panel transition effects: none, scale, four slide directions, or an animation clip.
/// </summary>
public enum PanelTransitionEffectType
{
	None,
	Scale,
	SlideTop,
	SlideRight,
	SlideBottom,
	SlideLeft,
	AnimationClip
}
