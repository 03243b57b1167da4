/// <summary>
/// Store purchase kinds: none, market or virtual item, numbered 0 to 2.
/// </summary>
public enum StorePurchaseType
{
	None,
	Market,
	VirtualItem
}
