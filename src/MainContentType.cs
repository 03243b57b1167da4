/// <summary>
/// Main content kinds where Inherit is 100, so Invalid is 101 and Typeless is 102.
/// </summary>
public enum MainContentType
{
	None,
	AllMatchable,
	Bomb,
	Color,
	MultiColor,
	LotusFlower,
	BabyBuddy,
	Fang,
	PaperKite,
	Collectable,
	Inherit = 100,
	Invalid,
	Typeless
}
