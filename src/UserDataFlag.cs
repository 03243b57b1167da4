/// <summary>
/// User data flags as plain values 0 to 5, not combinable bits.
/// </summary>
public enum UserDataFlag
{
	None,
	PaidUser,
	HeartExtension,
	Unlocked21,
	Unlocked34,
	GoldBonus
}
