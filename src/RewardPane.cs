/*
 * Offers a booster, picked at random from the serialized prize list, as the reward for watching a
 * rewarded video. Initialize must run first. It caches the ad, booster and panel services, builds
 * the type-to-prize lookup and picks a prize, and it deactivates the pane when no rewarded ad is
 * ready. OnBeforeShow parks the pane off screen and slides it in. OnPressEarn plays the ad, and
 * OnAdFinished then either shows and awards currentPrize and hides the pane, or shows the
 * connection-failed panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardPane : MonoBehaviour
{
    [SerializeField]
    private UIButton earnButton;

    [SerializeField]
    private UISprite prizeSprite;

    [SerializeField]
    private MiniGamePrize[] prizes;

    [SerializeField]
    private MiniGamePrizeType defaultPrize;

    private AdManager adManager;
    private BonusPrizePanel bonusPrizePanel;
    private BoosterManager boosterManager;
    private MiniGamePrize currentPrize;
    private System.Action onHideCallback;
    private Dictionary<MiniGamePrizeType, MiniGamePrize> prizeByType;

    protected ConnectionFailedPanel ConnectionFailedPanel { get; private set; }
    protected Panel Owner { get; private set; }

    private void AdjustRatio()
    {
        float scale = Settings.RelativeAspectRatio;
        transform.SetLocalScale(scale, scale);
    }

    public virtual void Initialize(Panel owner)
    {
        Owner = owner;
        GlobalController globalController = Singleton<GlobalController>.Instance;

        adManager = globalController.AdManager;
        ConnectionFailedPanel = globalController.ConnectionFailedPanel;

        MainSceneController mainController = Singleton<MainSceneController>.Instance;
        // bonusPrizePanel is set only when a MainSceneController exists, and OnAdFinished uses it
        // on a finished view.
        if (mainController != null)
        {
            bonusPrizePanel = mainController.BonusPrizePanel;
        }

        boosterManager = Singleton<BoosterManager>.Instance;

        InitializePrizes();

        if (!adManager.IsReady(AdLocation.RewardedVideo))
        {
            gameObject.SetActive(false);
        }

        AdjustRatio();
    }

    void InitializePrizes()
    {
        prizeByType = new Dictionary<MiniGamePrizeType, MiniGamePrize>();

        foreach (MiniGamePrize prize in prizes)
        {
            // Assigning through the indexer means a later entry with the same PrizeType replaces
            // an earlier one instead of throwing.
            prizeByType[prize.PrizeType] = prize;
        }

        ResetPrize();
    }

    public virtual void OnAdFinished(AdResult result)
    {
        if (result == AdResult.Finished)
        {
            bonusPrizePanel.SetPrize(currentPrize.PrizeType);
            bonusPrizePanel.Show(Owner);

            Booster booster = boosterManager.GetBooster(currentPrize.PrizeType);
            booster.Award();

            SetActive(false);
        }
        else
        {
            ConnectionFailedPanel.Show(Owner);
        }
    }

    public void OnBeforeShow()
    {
        transform.SetLocalX(2000);
        if (gameObject.activeSelf)
        {
            // An inactive pane skips the slide and stays parked at x 2000.
            Owner.StartCoroutine(SlideIn());
        }
    }

    public void OnPressEarn()
    {
        PlayVideo();
    }

    void PlayVideo()
    {
        adManager.ShowAd(AdLocation.RewardedVideo, OnAdFinished);
    }

    public void ResetPrize()
    {
        // Without current level data, the previous prize is kept.
        if (GamePlay.CurrentLevelData != null)
        {
            MiniGamePrizeType prizeType = GamePlay.CurrentLevelData.GetRandomPrize(new List<MiniGamePrizeType>(prizeByType.Keys));
            SetPrize(prizeType);
        }
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }

    public virtual void SetPrize(MiniGamePrizeType prizeType)
    {
        // The fallback defaultPrize must itself be a key, or the lookup below throws
        // KeyNotFoundException.
        if (!prizeByType.ContainsKey(prizeType))
        {
            Debug.Log("Prize not found: " + prizeType + ". Defaulting to: " + defaultPrize);
            prizeType = defaultPrize;
        }

        currentPrize = prizeByType[prizeType];
        prizeSprite.spriteName = currentPrize.SpriteName;
        prizeSprite.MakePixelPerfect();
    }

    private IEnumerator SlideIn()
    {
        float delta = 0;

        yield return new WaitForSeconds(0.5f);

        iTween.PunchScale(gameObject, new Vector3(1, 0.5f, 0), 2);

        do
        {
            // Delta grows by 3 per second, so the move from x 1000 to 0 takes about a third of a
            // second. At 60 fps, for example, each frame adds 0.05, and delta reaches 1 after 20
            // frames. Lerp clamps, so the last step lands exactly on 0.
            delta += Time.deltaTime * 3;
            transform.SetLocalX(Mathf.Lerp(1000, 0, delta));
            yield return null;
        } while (delta < 1);
    }
}
