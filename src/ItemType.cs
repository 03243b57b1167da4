/// <summary>
/// Item kinds where Multicolor = 6 leaves 5 unused, plus item groups valued 1 to 3.
/// </summary>
public enum ItemType
{
	None,
	ColorItem,
	BabyBuddy,
	Fang,
	LotusFlower,
	Multicolor = 6,
	StraightBomb,
	PaperKite,
	Collectable,
	Revealable
}

public enum ItemTypeGroup
{
	None,
	NormalItem = 2,
	SpecialItem = 3,
	BombItem = 1
}
