/// <summary>
/// Color sub-kinds 0 to 7, where Inherit is 100, Invalid is 101 and Typeless is 102.
/// </summary>
public enum SubContentType
{
	None,
	AllColors,
	Blue,
	Brown,
	Green,
	Purple,
	Red,
	Yellow,
	Inherit = 100,
	Invalid,
	Typeless
}
