/// <summary>
/// Kinds of parsed board cells, numbered 0 to 12 in declared order.
/// </summary>
public enum ParsedCellType
{
	None,
	ColorItem,
	Mud,
	LotusFlower,
	Fang,
	BabyBuddy,
	Nest,
	StraightBomb,
	MultiColor,
	Arrow,
	Vine,
	Collectable,
    Revealable
}
