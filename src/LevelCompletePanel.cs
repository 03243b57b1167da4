/*
 * Shown when a level is won: sets the title, score and the next-or-map button. Once the panel is
 * shown, it fills the stars one at a time against the level's star targets and turns on fireworks.
 * Retry reloads the current level scene, and Next fades out the game music and loads the map; a
 * shared flag lets only the first of these presses act. Outside clicks are ignored, so the player
 * must choose a button.
 */
using System;
using System.Collections;
using UnityEngine;

public class LevelCompletePanel : Panel
{
    [SerializeField]
    private UILabel title;

    [SerializeField]
    private UISprite buttonIcon;

    [SerializeField]
    private UILabel buttonLabel;

    [SerializeField]
    private Star[] stars;

    [SerializeField]
    private UILabel score;

    [SerializeField]
    private GameObject fireworks;

    [SerializeField]
    private RewardPane rewardPane;

    private GlobalController globalController;

    private LevelManager levelManager;

    /// <summary>
    /// Set by the first Next or Retry press and not cleared in this class, so later presses are
    /// ignored while the scene changes.
    /// </summary>
    private bool pressedRetryOrNext;

    public LevelCompletePanel()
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
        this.levelManager = this.globalController.LevelManager;
        this.rewardPane.Initialize(this);
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        // Stars are emptied each time the panel activates, so the fill sequence in OnAfterShow
        // starts from nothing.
        foreach (Star star in this.stars)
        {
            star.Empty();
        }
    }

    protected override void OnAfterHide()
    {
        base.OnAfterHide();
        this.fireworks.SetActive(false);
    }

    protected override void OnAfterShow()
    {
        base.OnAfterShow();
        this.UpdateStars();
        this.fireworks.SetActive(true);
    }

    protected override void OnBeforeShow()
    {
        this.Initialize();
        int currentLevel = this.globalController.UserManager.CurrentUser.CurrentLevel;
        // While the current level is within the level count, the button reads Next with its icon;
        // past the last level it reads MAP with no icon.
        if (currentLevel <= this.levelManager.LevelCount)
        {
            this.buttonIcon.enabled = true;
            this.buttonLabel.text = Localization.Get("UIButton.Next");
        }
        else
        {
            this.buttonIcon.enabled = false;
            this.buttonLabel.text = "MAP";
        }
        this.title.text = string.Format(Localization.Get("LevelX"), this.globalController.CurrentLevel).ToUpper();
        this.score.text = MissionManager.GetPlayerMission(MissionType.Score).Amount.ToString();
        Singleton<SoundManager>.Instance.Play(AudioType.LevelCompletePanel);
        this.rewardPane.OnBeforeShow();
    }

    public override void OnClickedOutsidePanel()
    {
    }

    public void OnPressNext()
    {
        if (this.pressedRetryOrNext)
        {
            return;
        }
        this.pressedRetryOrNext = true;
        Singleton<SoundManager>.Instance.Crossfade(AudioType.GameMusic, AudioType.None, 2f);
        this.Hide();
        this.globalController.LoadMapScene(false);
    }

    public void OnPressRetry()
    {
        if (this.pressedRetryOrNext)
        {
            return;
        }
        this.pressedRetryOrNext = true;
        string currentLevelSceneName = this.globalController.CurrentLevelSceneName;
        Singleton<SoundManager>.Instance.PauseAll(AudioSourcePoolType.Music);
        Application.LoadLevel(currentLevelSceneName);
    }

    private void Start()
    {
        this.Initialize();
    }

    private IEnumerator UpdateStarsCoroutine()
    {
        int amount = MissionManager.GetPlayerMission(MissionType.Score).Amount;
        LevelData currentLevelData = GamePlay.CurrentLevelData;
        for (int i = 0; i < this.stars.Length; i++)
        {
            // Star i fills when the score reaches StarTargets[i]; with targets 1000, 2000 and 3000
            // and a score of 2500, the first two fill and the third stays empty. The sound plays
            // only when Fill returns true and is given the star index as its third argument.
            if (amount < currentLevelData.StarTargets[i])
            {
                this.stars[i].Empty();
            }
            else if (this.stars[i].Fill())
            {
                Singleton<SoundManager>.Instance.Play(AudioType.StarScore, 1f, i);
            }
            // A 0.2 second pause between stars makes them appear one after another.
            yield return new WaitForSeconds(0.2f);
        }
    }

    public void UpdateStars()
    {
        base.StartCoroutine(this.UpdateStarsCoroutine());
    }
}
