/// <summary>
/// Time layers 0 to 3: game, menu, real and user time.
/// </summary>
public enum TimeLayer
{
	GameTime,
	MenuTime,
	RealTime,
	UserTime
}
