/// <summary>
/// Sticker states with Invisible 0, Visible 1 and None 2, so a default value reads as Invisible.
/// </summary>
public enum StickerAnimationState
{
	None = 2,
	Invisible = 0,
	Visible
}
