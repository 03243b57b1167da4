/// <summary>
/// Resident kinds: none, mud or vine, numbered 0 to 2.
/// </summary>
public enum ResidentType
{
	None,
	Mud,
	Vine
}
