/// <summary>
/// Contract for objects that can grow and spread.
/// </summary>
public interface IViral
{
    void Grow();

    void Spread();
}
