/// <summary>
/// Carries whether a purchase succeeded; the flag is set only in the constructor.
/// </summary>
public class PurchasedItemArgs
{
    public PurchasedItemArgs(bool success)
    {
        Success = success;
    }

    public bool Success { get; private set; }
}
