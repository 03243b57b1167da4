/*
 * Ad request contract that exposes only whether it has been processed.
 */
namespace Game
{
    public interface AdRequest
    {
        bool Processed { get; }
    }
}
