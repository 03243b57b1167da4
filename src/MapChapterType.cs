/// <summary>
/// Map chapters 1 to 7, with None as 0 for no chapter.
/// </summary>
public enum MapChapterType
{
	None,
	Desert,
	Lake,
	Savannah,
	Forest,
	River,
	Waterfall,
	Orchard
}
