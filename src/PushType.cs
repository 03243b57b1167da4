/// <summary>
/// Two push kinds: a heart request (0) and a heart sent (1).
/// </summary>
public enum PushType
{
	RequestHeart,
	SendHeart
}
