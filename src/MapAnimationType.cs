/// <summary>
/// Map animation ids with fixed, non-consecutive values from 6 to 41.
/// </summary>
public enum MapAnimationType
{
	Ollie = 6,
	Hippos = 11,
	Fang = 21,
	BabyBuddy = 31,
	Bear = 41
}
