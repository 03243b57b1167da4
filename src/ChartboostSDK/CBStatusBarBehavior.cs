/*
 * Status bar handling: ignore it, respect it for buttons, or respect it.
 */
namespace ChartboostSDK
{
	public enum CBStatusBarBehavior
	{
		Ignore,
		RespectButtons,
		Respect
	}
}
