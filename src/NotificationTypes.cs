/// <summary>
/// Notification kinds numbered from 1, so 0 is not a member.
/// </summary>
public enum NotificationTypes
{
	HeartReceived = 1,
	HeartRefill,
	HeartRequest,
	NewFriend,
	NoHearts,
	NoPlay2,
	NoPlay5
}
