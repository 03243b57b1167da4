using System;
using UnityEngine;

/// <summary>
/// One prize type of the bonus mini-game, the rewarded videos and the booster items. Award gives the
/// prize to the current player. While a booster works on the board (a paper kite waiting for its
/// swipe) it is BoosterManager.ActivatedBooster, until Deactivate.
/// </summary>
public class Booster
{
    private readonly BoosterManager boosterManager;

    private Action onDeactivated;

    public Booster(BoosterManager boosterManager, MiniGamePrizeType boosterType)
    {
        this.boosterManager = boosterManager;
        this.BoosterType = boosterType;
    }

    public MiniGamePrizeType BoosterType
    {
        get;
        private set;
    }

    /// <summary>
    /// Gives the prize: a booster or five extra moves to the inventory, gold, confetti score for the
    /// level, or a heart (a life).
    /// </summary>
    public void Award()
    {
        UserManager userManager = Singleton<GlobalController>.Instance.UserManager;
        UserData user = userManager.CurrentUser;
        switch (this.BoosterType)
        {
            case MiniGamePrizeType.PaperKiteBooster:
                user.Inventory.PaperKite++;
                break;
            case MiniGamePrizeType.MultiColorBomb:
                user.Inventory.MultiColourBomb++;
                break;
            case MiniGamePrizeType.X1GoldCoin:
                user.Inventory.Gold += 1;
                break;
            case MiniGamePrizeType.X5GoldCoin:
                user.Inventory.Gold += 5;
                break;
            case MiniGamePrizeType.X5ExtraMoves:
                user.Inventory.ExtraMoves++;
                break;
            case MiniGamePrizeType.X1000Confettis:
                Singleton<MissionManager>.Instance.AddScore(1000, MissionType.Score);
                break;
            case MiniGamePrizeType.X3000Confettis:
                Singleton<MissionManager>.Instance.AddScore(3000, MissionType.Score);
                break;
            case MiniGamePrizeType.X5000Confettis:
                Singleton<MissionManager>.Instance.AddScore(5000, MissionType.Score);
                break;
            case MiniGamePrizeType.Heart:
                user.LifeData.AddLife(false, false);
                break;
        }
        userManager.SaveData();
    }

    /// <summary>Marks this booster as the one at work on the board.</summary>
    public void Activate(Action onDeactivated)
    {
        this.onDeactivated = onDeactivated;
        this.boosterManager.ActivatedBooster = this;
    }

    /// <summary>Ends the booster's work.</summary>
    public void Deactivate()
    {
        if (this.boosterManager.ActivatedBooster == this)
        {
            this.boosterManager.ActivatedBooster = null;
        }

        Action callback = this.onDeactivated;
        this.onDeactivated = null;
        if (callback != null)
        {
            callback();
        }
    }
}
