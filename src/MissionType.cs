/// <summary>
/// Mission kinds 0 to 13 by position, so inserting one renumbers every member after it.
/// </summary>
public enum MissionType
{
	None,
	Score,
	Mud,
	ExpelLotus,
	ExpelBird,
	ExpelLion,
	CollectRed,
	CollectYellow,
	Vine,
	Collect,
	CollectBlue,
	CollectBrown,
	CollectGreen,
	CollectPurple
}
