/// <summary>
/// Status kinds. None comes first, so it is the enum's default value.
/// </summary>
public enum StatusType { None, Connect, FriendOutscored, FriendPassed, Invite, LevelUnlocked, Settings, Rate }
