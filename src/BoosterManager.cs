using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The boosters of the level being played (Main scene only): one Booster per prize type, and the
/// work of a booster item once activated: five more moves, a multicolour bomb or a paper kite.
/// </summary>
public class BoosterManager : Singleton<BoosterManager>
{
    private const int ExtraMoves = 5;

    private Dictionary<MiniGamePrizeType, Booster> boosters;

    /// <summary>The booster at work on the board, null when none.</summary>
    public Booster ActivatedBooster
    {
        get;
        set;
    }

    public Booster GetBooster(MiniGamePrizeType boosterType)
    {
        if (this.boosters == null)
        {
            this.boosters = new Dictionary<MiniGamePrizeType, Booster>();
            foreach (MiniGamePrizeType type in Enum.GetValues(typeof(MiniGamePrizeType)))
            {
                this.boosters[type] = new Booster(this, type);
            }
        }
        return this.boosters[boosterType];
    }

    /// <summary>
    /// Applies an activated booster item. The multicolour bomb and the paper kite go on the target
    /// item, or on a colour item picked at random when there is none; the kite then waits for the
    /// player's swipe (PaperKite) and deactivates the booster when it has flown. onDeactivated, if
    /// any, runs when the booster is done.
    /// </summary>
    public void ActivateBooster(MiniGamePrizeType boosterType, Item target, Action onDeactivated)
    {
        Booster booster = this.GetBooster(boosterType);
        if (boosterType == MiniGamePrizeType.X5ExtraMoves)
        {
            Singleton<SoundManager>.Instance.Play(AudioType.ExtraMovesActivate);
            booster.Activate(onDeactivated);
            Singleton<GamePlay>.Instance.MovesRemaining += ExtraMoves;
            booster.Deactivate();
            return;
        }
        if (boosterType != MiniGamePrizeType.MultiColorBomb && boosterType != MiniGamePrizeType.PaperKiteBooster)
        {
            return;
        }

        if (target == null)
        {
            target = this.PickTarget();
            if (target == null)
            {
                Debug.LogWarning("No item on the board for the booster " + boosterType);
                return;
            }
        }

        Singleton<SoundManager>.Instance.Play(AudioType.BoosterActivated);
        booster.Activate(onDeactivated);
        if (boosterType == MiniGamePrizeType.MultiColorBomb)
        {
            target.Type = ItemType.Multicolor;
            target.ContentType = new ContentType(MainContentType.MultiColor, SubContentType.None);
            target.RefreshSprite();
            booster.Deactivate();
        }
        else
        {
            MainSceneController sceneController = Singleton<MainSceneController>.Instance;
            InputFlags.BlockedInput = true;
            Singleton<GamePlay>.Instance.HintSubsystem.Disable();
            sceneController.IngameObjectivePanel.SetLockedInterface(true, true);
            sceneController.BoosterHelper.Activate(boosterType);
            target.Type = ItemType.PaperKite;
        }
    }

    private Item PickTarget()
    {
        List<Cell> cells = Singleton<Grid>.Instance.GetCellList(new ItemType[] { ItemType.ColorItem });
        if (cells.Count == 0)
        {
            return null;
        }
        return cells[UnityEngine.Random.Range(0, cells.Count)].Item;
    }
}
