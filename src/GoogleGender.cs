/// <summary>
/// Gender values 0 to 2, with Unknown first so a default value reads as Unknown.
/// </summary>
public enum GoogleGender
{
	Unknown,
	Male,
	Female,
}
