/*
 * Keeps a player's profile and progress in memory: identity fields, per-level records and barrier
 * unlocks in dictionaries keyed by level number, the inventory with the life data built on it,
 * notifications, and records of sent messages. Level records are made lazily by GetLevelData, so a
 * caller gets a record to write into even for an unplayed level. Changes are announced through two
 * private events that other objects join through the Register and Unregister methods: UserChanged
 * fires on OnUserChanged or when the picture arrives, and InitializedParseChanged fires whenever
 * InitializedParse is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player: the current user (offline or logged in with Facebook) or one of their friends.
/// Levels are numbered from 1; CurrentLevel counts the levels beaten, so level CurrentLevel + 1
/// is the next to play.
/// </summary>
public class UserData
{
    /// <summary>
    /// The window CanSendMessage checks: one message of a given type to a given receiver per 24
    /// hours.
    /// </summary>
    private static readonly TimeSpan messageInterval = TimeSpan.FromHours(24);

    private readonly Dictionary<int, UserLevelData> levelData = new Dictionary<int, UserLevelData>();
    /// <summary>
    /// A level missing from this dictionary counts as locked.
    /// </summary>
    private readonly Dictionary<int, bool> unlockedLevels = new Dictionary<int, bool>();
    private bool initializedParse;

    public delegate void UserDataChangedHandler(object sender, UserDataChangedArgs args);

    /// <summary>
    /// Private, so outside code can only add or remove handlers through the Register methods; it
    /// cannot raise or clear the events.
    /// </summary>
    private event UserDataChangedHandler UserChanged;
    private event UserDataChangedHandler InitializedParseChanged;

    public UserData(string id, string firstName, string lastName, string pictureUrl)
    {
        Id = id;
        FirstName = firstName;
        LastName = lastName;
        PictureURL = pictureUrl;
        // Inventory must be assigned first, because LifeData receives it in the next line; in the
        // other order LifeData would be handed null.
        Inventory = new UserInventory();
        LifeData = new UserLifeData(Inventory);
        AchievementData = new UserAchievementData();
        UserNotifications = new List<UserNotification>();
        HeartControls = new List<HeartControl>();
    }

    #region Properties

    public string Id { get; private set; }
    public string FirstName { get; private set; }
    public string LastName { get; private set; }
    public string PictureURL { get; private set; }
    public Texture Picture { get; private set; }

    public bool Offline { get; set; }
    public bool IsCurrentUser { get; set; }
    public bool Invitable { get; set; }
    public bool InitializedFacebook { get; set; }

    public bool InitializedParse
    {
        get
        {
            return initializedParse;
        }
        set
        {
            // Fires on every set, even when the value does not change, so setting true twice
            // notifies listeners twice.
            initializedParse = value;
            if (InitializedParseChanged != null)
            {
                InitializedParseChanged(this, new UserDataChangedArgs(this));
            }
        }
    }

    /// <summary>
    /// SelectLevelButton locks a button when Level - 1 &gt; CurrentLevel, so with CurrentLevel 4,
    /// levels 1 to 5 are open and level 5 glows.
    /// </summary>
    public int CurrentLevel { get; set; }

    public UserInventory Inventory { get; private set; }
    public UserLifeData LifeData { get; private set; }
    public UserAchievementData AchievementData { get; private set; }
    public List<UserNotification> UserNotifications { get; private set; }
    public List<HeartControl> HeartControls { get; private set; }

    #endregion

    #region Levels

    /// <summary>The record of a level (from 1), made empty on first use.</summary>
    public UserLevelData GetLevelData(int level)
    {
        UserLevelData data;
        if (!levelData.TryGetValue(level, out data))
        {
            // The new record carries this user's Id and is stored, so later calls return the same
            // object and edits to it persist.
            data = new UserLevelData(Id);
            levelData[level] = data;
        }
        return data;
    }

    public void SetLevelData(int level, UserLevelData data)
    {
        // Replaces any earlier record for the level, so references to the old record held
        // elsewhere no longer reach this user.
        levelData[level] = data;
    }

    /// <summary>Whether the barrier after this level (20 before level 21, 33 before 34) was opened.</summary>
    public bool UnlockedLevel(int level)
    {
        bool unlocked;
        // A missing key and a stored false both give false.
        return unlockedLevels.TryGetValue(level, out unlocked) && unlocked;
    }

    public void SetUnlockedLevel(int level, bool unlocked)
    {
        unlockedLevels[level] = unlocked;
    }

    #endregion

    #region Messages

    /// <summary>Adds the message unless one with the same id is there already.</summary>
    public void AddExclusive(UserNotification notification)
    {
        foreach (UserNotification existing in UserNotifications)
        {
            // Only ids are compared, so on a duplicate the earlier notification stays and the new
            // one's other fields are dropped.
            if (existing.NotificationId == notification.NotificationId)
            {
                return;
            }
        }
        UserNotifications.Add(notification);
    }

    /// <summary>False while a message of that kind went to that friend less than 24 hours ago.</summary>
    public bool CanSendMessage(string recipientId, string typeName)
    {
        foreach (HeartControl control in HeartControls)
        {
            // CalculateTimeSpan gives TimeSpan.MaxValue for an unreadable timestamp, so such a
            // record never blocks; a timestamp in the future gives a negative span, which does
            // block.
            if (control.ReceiverId == recipientId && control.Type == typeName && DateTime.UtcNow.CalculateTimeSpan(control.Timestamp) < messageInterval)
            {
                return false;
            }
        }
        // Also reached when HeartControls is empty.
        return true;
    }

    #endregion

    #region Listeners

    public void OnPictureRetrieved(Texture texture)
    {
        Picture = texture;
        // Listeners are told after Picture is set, so a handler that reads Picture gets the new
        // texture.
        OnUserChanged();
    }

    public void OnUserChanged()
    {
        // The event is null while no handler is registered.
        if (UserChanged != null)
        {
            UserChanged(this, new UserDataChangedArgs(this));
        }
    }

    public void RegisterUserChangedListener(UserDataChangedHandler handler)
    {
        // Adding the same handler twice makes it run twice per change; each add needs its own
        // unregister.
        UserChanged += handler;
    }

    public void UnregisterUserChangedListener(UserDataChangedHandler handler)
    {
        UserChanged -= handler;
    }

    public void RegisterInitializedParseChangedListener(UserDataChangedHandler handler)
    {
        InitializedParseChanged += handler;
    }

    public void UnregisterInitializedParseChangedListener(UserDataChangedHandler handler)
    {
        InitializedParseChanged -= handler;
    }

    #endregion
}
