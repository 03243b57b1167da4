/// <summary>
/// Purchase states where a zero-initialized value reads as PURCHASED.
/// </summary>
public enum GooglePurchaseState
{
	PURCHASED, // 0
	CANCELED, // 1
	REFUNDED // 2
}
