/*
 * Stores one user's progress, level scores, inventory and lives in local player preferences, and
 * rebuilds a cached offline user from them. Loading runs progress, level data, inventory and lives
 * in that order, each step writing into the same UserData object. Saving writes inventory, level
 * data, lives and progress, raises the user's change event, then flushes preferences to disk.
 * Initialize must run before SaveLevelData, because that method reads the level count from the
 * level manager cached there. Companion notifications are stored as two parallel preference
 * arrays, one of type numbers and one of ids, matched by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LocalDataWrapper : MonoBehaviour
{
    /// <summary>
    /// Guards Initialize so the level manager lookup happens only once.
    /// </summary>
    private bool initialized;
    /// <summary>
    /// Set once the cached offline user has been built; LoadOfflineUser rebuilds only when this is
    /// false or a reload is asked for.
    /// </summary>
    private bool initializedOfflineUser;
    private LevelManager levelManager;
    private UserData offlineUser;

    /// <summary>
    /// Each read calls LoadOfflineUser without reload, so after the first build it returns the same
    /// cached instance.
    /// </summary>
    public UserData OfflineUser
    {
        get
        {
            return LoadOfflineUser();
        }
    }

    public void Initialize()
    {
        if (initialized)
        {
            return;
        }

        initialized = true;
        levelManager = Singleton<GlobalController>.Instance.LevelManager;
    }

    /// <summary>
    /// The loop runs over the types array, so a shorter id array falls back to "no_id" for the
    /// missing entries; for example 3 types and 2 ids give ids[0], ids[1] and "no_id". Each
    /// notification takes the companion id from the map scene's reward manager and the current
    /// user's id, so both singletons must exist when this runs.
    /// </summary>
    public void LoadCompanionNotifications(UserData user)
    {
        int[] types = PlayerPreferenceExtension.GetIntArray(PlayerPreference.CompanionNotifications);
        string[] ids = PlayerPreferenceExtension.GetStringArray(PlayerPreference.CompanionNotificationIds);
        for (int i = 0; i < types.Length; ++i)
        {
            UserNotification userNotification = UserNotification.Create(
                ids.Count() > i ? ids[i] : "no_id",
                Singleton<MapSceneController>.Instance.RewardManager.CompanionId,
                Singleton<GlobalController>.Instance.UserManager.CurrentUser.Id, (UserNotificationType)types[i]);
            user.AddExclusive(userNotification);
        }
    }

    /// <summary>
    /// Passing reload as true discards the cached user and builds a new one, re-reading every
    /// stored value; the offline user has id "offline", a localized name, and is marked both
    /// offline and current.
    /// </summary>
    public UserData LoadOfflineUser(bool reload = false)
    {
        if (!initializedOfflineUser || reload)
        {
            initializedOfflineUser = true;

            string meRank = Localization.Get("LevelIntroPanel.FriendRanks.Me");
            offlineUser = new UserData("offline", meRank, string.Empty, string.Empty);
            offlineUser.Offline = true;
            offlineUser.IsCurrentUser = true;
            // Depends on offlineUser having just been assigned, because LoadOfflineUserData works
            // only on that field.
            LoadOfflineUserData();
        }

        return offlineUser;
    }

    public void LoadOfflineUserData()
    {
        LoadProgress(offlineUser);
        LoadLevelData(offlineUser);
        LoadInventory(offlineUser);
        LoadLifeData(offlineUser);
    }

    public void LoadLifeData(UserData user)
    {
        // Lives default to 5 when no value has been stored.
        user.LifeData.CurrentLives = PlayerPreferenceExtension.GetInt(PlayerPreference.CurrentLives, 5);
        user.LifeData.LastLifeTimestamp = PlayerPreferenceExtension.GetDateTime(PlayerPreference.LastLifeTime);
        // Runs after both fields are set, so the sync sees the restored lives and timestamp.
        user.LifeData.TimeSync(false);
    }

    public void LoadInventory(UserData user)
    {
        user.Inventory.Gold = PlayerPreferenceExtension.GetInt(PlayerPreference.Gold);
        user.Inventory.ExtraMoves = PlayerPreferenceExtension.GetInt(PlayerPreference.ExtraMoves);
        user.Inventory.Hearts = PlayerPreferenceExtension.GetInt(PlayerPreference.Hearts);
        user.Inventory.HeartsExtension = PlayerPreferenceExtension.GetBool(PlayerPreference.HeartsExtension);
        user.Inventory.MultiColourBomb = PlayerPreferenceExtension.GetInt(PlayerPreference.MultiColourBomb);
        user.Inventory.PaperKite = PlayerPreferenceExtension.GetInt(PlayerPreference.PaperKite);
    }

    public void LoadProgress(UserData user)
    {
        user.CurrentLevel = PlayerPreferenceExtension.GetInt(PlayerPreference.CurrentLevel);
        // Levels 20 and 33 are paired with these two preference keys, and SaveProgress uses the
        // same pairing, so both methods must change together.
        user.SetUnlockedLevel(20, PlayerPreferenceExtension.GetBool(PlayerPreference.UnlockedLevel21));
        user.SetUnlockedLevel(33, PlayerPreferenceExtension.GetBool(PlayerPreference.UnlockedLevel34));
    }

    public void LoadLevelData(UserData user)
    {
        // The stored scores array decides how many levels are restored, and the minigame array is
        // read with the same index, so both must have been written together as SaveLevelData does.
        // Slot 0 maps to level 1.
        int[] scores = PlayerPreferenceExtension.GetIntArray(PlayerPreference.Scores);
        bool[] miniGame = PlayerPreferenceExtension.GetBoolArray(PlayerPreference.MiniGame);
        for (int i = 0; i < scores.Length; i++)
        {
            UserLevelData levelData = user.GetLevelData(i + 1);
            levelData.Score = scores[i];
            levelData.PlayedMinigame = miniGame[i];
        }
    }

    /// <summary>
    /// Only notifications whose type is at or after BBRewardHeart in the enum order are stored.
    /// Each type and its id are added in the same step, so the arrays stay aligned for
    /// LoadCompanionNotifications.
    /// </summary>
    public void SaveCompanionNotifications(UserData user)
    {
        List<int> types = new List<int>();
        List<string> ids = new List<string>();
        foreach (UserNotification item in user.UserNotifications)
        {
            if (item.Type >= UserNotificationType.BBRewardHeart)
            {
                types.Add((int)item.Type);
                ids.Add(item.NotificationId);
            }
        }

        PlayerPreferenceExtension.SetIntArray(PlayerPreference.CompanionNotifications, types.ToArray());
        PlayerPreferenceExtension.SetStringArray(PlayerPreference.CompanionNotificationIds, ids.ToArray());
    }

    /// <summary>
    /// Writes every section, notifies listeners through OnUserChanged, then calls PlayerPrefs.Save
    /// so the values reach disk.
    /// </summary>
    public void SaveData(UserData user)
    {
        SaveInventory(user);
        SaveLevelData(user);
        SaveLifeData(user);
        SaveProgress(user);

        user.OnUserChanged();
        PlayerPrefs.Save();
    }

    public void SaveInventory(UserData user)
    {
        PlayerPreferenceExtension.SetInt(PlayerPreference.Gold, user.Inventory.Gold);
        PlayerPreferenceExtension.SetInt(PlayerPreference.ExtraMoves, user.Inventory.ExtraMoves);
        PlayerPreferenceExtension.SetInt(PlayerPreference.Hearts, user.Inventory.Hearts);
        PlayerPreferenceExtension.SetBool(PlayerPreference.HeartsExtension, user.Inventory.HeartsExtension);
        PlayerPreferenceExtension.SetInt(PlayerPreference.MultiColourBomb, user.Inventory.MultiColourBomb);
        PlayerPreferenceExtension.SetInt(PlayerPreference.PaperKite, user.Inventory.PaperKite);
    }

    public void SaveLevelData(UserData user)
    {
        // The arrays are sized from the level manager, so every level up to LevelCount is written,
        // including levels with no play; slot i holds level i + 1.
        int[] scores = new int[levelManager.LevelCount];
        bool[] miniGame = new bool[levelManager.LevelCount];
        for (int i = 0; i < levelManager.LevelCount; i++)
        {
            UserLevelData levelData = user.GetLevelData(i + 1);
            scores[i] = levelData.Score;
            miniGame[i] = levelData.PlayedMinigame;
        }

        PlayerPreferenceExtension.SetIntArray(PlayerPreference.Scores, scores);
        PlayerPreferenceExtension.SetBoolArray(PlayerPreference.MiniGame, miniGame);
    }

    public void SaveLifeData(UserData user)
    {
        PlayerPreferenceExtension.SetInt(PlayerPreference.CurrentLives, user.LifeData.CurrentLives);
        PlayerPreferenceExtension.SetInt(PlayerPreference.MaxLives, user.LifeData.MaxLives);
        PlayerPreferenceExtension.SetDateTime(PlayerPreference.LastLifeTime, user.LifeData.LastLifeTimestamp);
    }

    public void SaveProgress(UserData user)
    {
        // Mirrors LoadProgress key for key.
        PlayerPreferenceExtension.SetInt(PlayerPreference.CurrentLevel, user.CurrentLevel);
        PlayerPreferenceExtension.SetBool(PlayerPreference.UnlockedLevel21, user.UnlockedLevel(20));
        PlayerPreferenceExtension.SetBool(PlayerPreference.UnlockedLevel34, user.UnlockedLevel(33));
    }
}
