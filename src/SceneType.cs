/// <summary>
/// Scene kinds with None as 0, then Loading through Intro as 1 to 4.
/// </summary>
public enum SceneType
{
	None,
	Loading,
	MapScreen,
	Main,
	Intro
}
