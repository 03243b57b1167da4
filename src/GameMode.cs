/// <summary>
/// Level rule of a move limit or a time limit, with MoveLimit as 0 and the default value.
/// </summary>
public enum GameMode
{
	MoveLimit,
	TimeLimit
}
