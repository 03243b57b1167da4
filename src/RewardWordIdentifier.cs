/// <summary>
/// Reward words 1 to 4, with None as 0 for no word.
/// </summary>
public enum RewardWordIdentifier
{
	None,
	Amazing,
	Awesome,
	Colourful,
	Outstanding
}
