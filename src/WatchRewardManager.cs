using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The companion of the gold edition: sends the player a reward a day as a mailbox message, and
/// gives the reward when the player accepts it
/// </summary>
public class WatchRewardManager : MonoBehaviour
{
    private const string LastRewardDateKey = "WatchRewardDate";

    private static readonly Dictionary<UserNotificationType, MiniGamePrizeType> PrizeByReward = new Dictionary<UserNotificationType, MiniGamePrizeType>
    {
        { UserNotificationType.BBRewardGold, MiniGamePrizeType.X1GoldCoin },
        { UserNotificationType.BBReward5Moves, MiniGamePrizeType.X5ExtraMoves },
        { UserNotificationType.BBRewardPaperKite, MiniGamePrizeType.PaperKiteBooster },
        { UserNotificationType.BBRewardMulticolor, MiniGamePrizeType.MultiColorBomb }
    };

    [SerializeField]
    private string companionId = "companion";

    [SerializeField]
    private string companionName = "Baby Buddy";

    [SerializeField]
    private Texture companionIcon;

    public string CompanionId
    {
        get { return companionId; }
    }

    public string CompanionName
    {
        get { return companionName; }
    }

    public Texture CompanionIcon
    {
        get { return companionIcon; }
    }

    /// <summary>
    /// Adds today's companion reward, once a day, to the stored companion messages that
    /// LocalDataWrapper.LoadCompanionNotifications puts in the mailbox
    /// </summary>
    public void CheckWatchRewards()
    {
        if (!Singleton<Settings>.Instance.Gold)
            return;

        string today = DateTime.UtcNow.ToString("yyyy-MM-dd");

        if (PlayerPrefs.GetString(LastRewardDateKey) == today)
            return;

        PlayerPrefs.SetString(LastRewardDateKey, today);

        List<int> types = new List<int>(PlayerPreferenceExtension.GetIntArray(PlayerPreference.CompanionNotifications));
        List<string> ids = new List<string>(PlayerPreferenceExtension.GetStringArray(PlayerPreference.CompanionNotificationIds));

        types.Add(UnityEngine.Random.Range((int)UserNotificationType.BBRewardHeart, (int)UserNotificationType.BBRewardHeartRefill + 1));
        ids.Add(companionId + "_" + today);

        PlayerPreferenceExtension.SetIntArray(PlayerPreference.CompanionNotifications, types.ToArray());
        PlayerPreferenceExtension.SetStringArray(PlayerPreference.CompanionNotificationIds, ids.ToArray());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Gives the player the accepted companion reward and saves it, with the companion messages left
    /// </summary>
    public void SaveReward(UserNotification reward)
    {
        UserManager userManager = Singleton<GlobalController>.Instance.UserManager;
        UserData user = userManager.CurrentUser;

        switch (reward.Type)
        {
            case UserNotificationType.BBRewardHeart:
                user.LifeData.AddLife(false, true);
                break;
            case UserNotificationType.BBRewardHeartRefill:
                user.LifeData.CurrentLives = Mathf.Max(user.LifeData.CurrentLives, user.LifeData.MaxLives);
                break;
            default:
                new Booster(null, PrizeByReward[reward.Type]).Award();
                break;
        }

        userManager.LocalDataWrapper.SaveCompanionNotifications(user);
        userManager.SaveData();
    }
}
