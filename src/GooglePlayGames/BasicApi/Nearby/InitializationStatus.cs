/*
 * Nearby setup results with fixed values 0, 1 and 2.
 */
namespace GooglePlayGames.BasicApi.Nearby
{
	public enum InitializationStatus
	{
		Success = 0,
		VersionUpdateRequired = 1,
		InternalError = 2
	}
}
