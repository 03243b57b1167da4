/// <summary>
/// Toggle group ids: none, invite friends, or language flags.
/// </summary>
public enum UIToggleGroup
{
	None,
	InviteFriends,
	LanguageFlags
}
