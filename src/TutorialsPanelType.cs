/// <summary>
/// Tutorial panel kinds where Paperkite1 comes after Paperkite2 and Paperkite3, so numbering
/// doesn't follow step order.
/// </summary>
public enum TutorialsPanelType
{
	None,
	HorizontalMatch,
	VerticalMatch,
	Confetti,
	HorizontalBomb,
	VerticalBomb,
	BombCombinations,
	Score,
	Multicolor1,
	Multicolor2,
	Mud,
	LotusFlower,
	Paperkite2,
	Paperkite3,
	Fang,
	BabyBuddy1,
	BabyBuddy2,
	Paperkite1,
	Collect,
	Vine
}
