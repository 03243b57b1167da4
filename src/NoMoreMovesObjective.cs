/*
 * Shows one mission's progress as "current / required", ticks the toggle once the player's amount
 * reaches the target, and sizes the mission icon. Bonus missions read their progress from the
 * bonus record.
 */
using UnityEngine;

public class NoMoreMovesObjective : MonoBehaviour 
{
    [SerializeField] private UISprite icon;
    [SerializeField] private UIToggle toggle;
    [SerializeField] private UILabel label;
    
    public void SetObjective(Mission mission)
    {
        int playerAmount;
        if (mission.IsBonusMission)
        {
            playerAmount = MissionManager.GetPlayerBonusMission(mission.Type).Amount;
        }
        else
        {
            playerAmount = MissionManager.GetPlayerMission(mission.Type).Amount;
        }
        
        label.text = string.Format("{0} / {1}", playerAmount, mission.Amount);
        toggle.value = playerAmount >= mission.Amount;
        
        icon.spriteName = mission.Type.GetData().SpriteName;
        // Free aspect lets MakePixelPerfect take the sprite's own proportions. Switching to
        // height-based aspect afterwards means that setting the height to 90 also scales the width
        // to match.
        icon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
        icon.MakePixelPerfect();
        icon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
        icon.height = 90;
    }
}
