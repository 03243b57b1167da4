/// <summary>
/// Mini-game prizes, with None as 0 and Heart last at 9.
/// </summary>
public enum MiniGamePrizeType
{
	None,
	PaperKiteBooster,
	MultiColorBomb,
	X1GoldCoin,
	X5GoldCoin,
	X5ExtraMoves,
	X1000Confettis,
	X3000Confettis,
	X5000Confettis,
    Heart
}
