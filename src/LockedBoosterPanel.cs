/*
 * Shows a locked booster's disabled sprite, the level that unlocks it, and a localized
 * explanation, all filled in by SetItem from the given item.
 */
using UnityEngine;

public class LockedBoosterPanel : Panel 
{
    [SerializeField] private UISprite sprite;
    [SerializeField] private UILabel description;
    [SerializeField] private UILabel unlockedAtLevel;

    private static readonly string descriptionTextKey = "LockedBoosterPanel.ReachLevelToUnlock";
    
    private static readonly string unusableItemDescriptionKey = "LockedBoosterPanel.UnusableInTimeLevels";
    
    protected ParsePurchasableItem Item { get; private set; }

    public void SetItem(ParsePurchasableItem item)
    {
        this.Item = item;
        
        sprite.spriteName = item.DisabledSpriteName;
        
        unlockedAtLevel.text = item.UnlockedAtLevel.ToString();
        
        this.description.text = string.Format(ValidateBooster(item), this.Item.UnlockedAtLevel.ToString());
    }
    
    
    /// <summary>
    /// The extra-moves booster gets the "unusable" text when a level is loaded whose mode is not
    /// move-limited; every other case gets the reach-level text. Either string is formatted with
    /// the unlock level as its first argument.
    /// </summary>
    private static string ValidateBooster(ParsePurchasableItem item)
    {
        if (item.Type == MiniGamePrizeType.X5ExtraMoves && GamePlay.CurrentLevelData != null && GamePlay.CurrentLevelData.Mode != GameMode.MoveLimit)
        {
            return Localization.Get(unusableItemDescriptionKey);
        }

        return Localization.Get(descriptionTextKey);
    }
}
