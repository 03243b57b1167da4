/// <summary>
/// Flag languages run from English at 0 to Russian at 10, with None at -1.
/// </summary>
public enum FlagLanguage {
	None = -1,
	English = 0,
	Spanish = 1,
	Brazilian = 2,
	Italian = 3,
	French = 4,
	German = 5,
	ChineseSimplified = 6,
	Korean = 7,
	ChineseTraditional = 8,
	Japanese = 9,
	Russian = 10,
}
