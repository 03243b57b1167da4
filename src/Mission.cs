/// <summary>
/// Holds one mission's type and amount, used both as a level target and as tracked player progress;
/// the bonus flag is fixed at construction, and the type defaults to Score.
/// </summary>
public class Mission
{
    private readonly bool isBonusMission;
    private MissionType type = MissionType.Score;

    public Mission(int pAmount, MissionType missionType, bool isBonus = false)
    {
        Amount = pAmount;
        Type = missionType;
        isBonusMission = isBonus;
    }

    public MissionType Type
    {
        get { return type; }
        set { type = value; }
    }

    public int Amount { get; set; }

    public bool IsBonusMission
    {
        get { return isBonusMission; }
    }
}
