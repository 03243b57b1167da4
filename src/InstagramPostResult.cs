/// <summary>
/// Outcomes of an Instagram post, with RESULT_OK as 0 and the default.
/// </summary>
public enum InstagramPostResult
{
	RESULT_OK,
	NO_APPLICATION_INSTALLED,
	USER_CANCELLED,
	SYSTEM_VERSION_ERROR,
	INTERNAL_EXCEPTION
}
