/// <summary>
/// What a player owns: gold, boosters in stock, and the flags of what was bought.
/// </summary>
public class UserInventory
{
    public int Gold { get; set; }
    public int ExtraMoves { get; set; }
    public int Hearts { get; set; }
    public int MultiColourBomb { get; set; }
    public int PaperKite { get; set; }
    public bool HeartsExtension { get; set; }
    public bool PaidUser { get; set; }
    public bool GoldBonus { get; set; }
}
