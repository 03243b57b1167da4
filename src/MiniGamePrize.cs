using UnityEngine;

/// <summary>
/// A prize of the bonus mini-game or of a rewarded video: its type, its icon and the label of the
/// bonus prize panel.
/// </summary>
public class MiniGamePrize : ScriptableObject {

	[SerializeField] MiniGamePrizeType prizeType;
	public MiniGamePrizeType PrizeType { get { return prizeType; } }
	[SerializeField] string spriteName;
	public string SpriteName { get { return spriteName; } }
	[SerializeField] [LocalizationKey] string panelLabelKey;
	public string PanelLabel { get { return Localization.Get(panelLabelKey); } }
}
