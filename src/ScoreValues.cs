/// <summary>
/// Fixed point values from 20 for Match up to 9000 for BabyBuddy and Fang. Being const, they are
/// compiled into each caller.
/// </summary>
public static class ScoreValues
{
	public const int BabyBuddy = 9000;

	public const int BonusMinigame = 3000;

	public const int Collectable = 1000;

	public const int CrackEgg = 1000;

	public const int Fang = 9000;

	public const int Lotus = 5000;

	public const int Match = 20;

	public const int MoveRemaining = 3000;

	public const int Mud = 1000;

	public const int Vine = 3000;
}
