/// <summary>
/// Contract for objects that can be broken and disposed as separate calls.
/// </summary>
public interface IBreakable
{
    void Break();

    void Dispose();
}
