/// <summary>
/// One player's record on one level; shared by reference, so callers change it in place.
/// </summary>
public class UserLevelData
{
    public UserLevelData(string userId)
    {
        UserId = userId;
    }

    public string UserId { get; private set; }
    public int Score { get; set; }
    public bool PlayedMinigame { get; set; }
    public int TotalVictories { get; set; }
    public int TotalLosses { get; set; }
    public int TotalMoves { get; set; }
    public int TotalTime { get; set; }
}
