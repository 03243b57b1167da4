/// <summary>
/// A single hook for updating a resident object's state.
/// </summary>
public interface IResident
{
    void UpdateResident();
}
