/*
 * Shown when a level is lost: sets the title and score and switches between layouts for players
 * with and without lives left. With no lives the reward pane offers a heart prize; otherwise its
 * prize is reset. Retry reloads the level scene, while Close and Return to map fade the game music
 * and load the map, passing false and true respectively. A shared flag lets only the first of
 * these presses act.
 */
using System;
using UnityEngine;

public class LevelFailedPanel : Panel
{
    [SerializeField]
    private UILabel title;

    [SerializeField]
    private UILabel score;

    [SerializeField]
    private GameObject withHearts;

    [SerializeField]
    private GameObject withoutHearts;

    [SerializeField]
    private RewardPane rewardPane;

    private GlobalController globalController;

    private UserManager userManager;

    /// <summary>
    /// Set by the first Retry, Close or Return press and not cleared, so a double tap cannot start
    /// two scene loads.
    /// </summary>
    private bool pressedRetryOrReturn;

    public LevelFailedPanel()
    {
    }

    protected override void Initialize()
    {
        if (base.Initialized)
        {
            return;
        }
        base.Initialize();
        this.globalController = Singleton<GlobalController>.Instance;
        this.userManager = this.globalController.UserManager;
        this.rewardPane.Initialize(this);
    }

    protected override void OnBeforeShow()
    {
        this.Initialize();
        this.title.text = string.Format(Localization.Get("LevelX"), this.globalController.CurrentLevel).ToUpper();
        this.score.text = MissionManager.GetPlayerMission(MissionType.Score).Amount.ToString();
        int currentLives = this.userManager.CurrentUser.LifeData.CurrentLives;
        // Zero or negative lives selects the no-hearts layout: 0 lives shows withoutHearts and
        // sets a heart prize, and 2 lives shows withHearts and resets the prize.
        this.withHearts.SetActive(currentLives > 0);
        this.withoutHearts.SetActive(currentLives <= 0);
        if (currentLives <= 0)
        {
            this.rewardPane.SetPrize(MiniGamePrizeType.Heart);
        }
        else
        {
            this.rewardPane.ResetPrize();
        }
        this.rewardPane.OnBeforeShow();
    }

    public override void OnClickedOutsidePanel()
    {
    }

    public void OnPressClose()
    {
        if (this.pressedRetryOrReturn)
        {
            return;
        }
        this.pressedRetryOrReturn = true;
        Singleton<SoundManager>.Instance.Crossfade(AudioType.GameMusic, AudioType.None, 2f);
        this.Hide();
        this.globalController.LoadMapScene(false);
    }

    public void OnPressRetry()
    {
        if (this.pressedRetryOrReturn)
        {
            return;
        }
        this.pressedRetryOrReturn = true;
        string currentLevelSceneName = this.globalController.CurrentLevelSceneName;
        Singleton<SoundManager>.Instance.PauseAll(AudioSourcePoolType.Music);
        Application.LoadLevel(currentLevelSceneName);
    }

    public void OnPressReturnToMap()
    {
        if (this.pressedRetryOrReturn)
        {
            return;
        }
        this.pressedRetryOrReturn = true;
        Singleton<SoundManager>.Instance.Crossfade(AudioType.GameMusic, AudioType.None, 2f);
        this.Hide();
        this.globalController.LoadMapScene(true);
    }

    private void Start()
    {
        this.Initialize();
    }
}
