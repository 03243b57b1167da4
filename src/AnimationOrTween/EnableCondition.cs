/*
 * Enable handling before play: do nothing, enable then play, or ignore the disabled state.
 */
namespace AnimationOrTween
{
	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState
	}
}
