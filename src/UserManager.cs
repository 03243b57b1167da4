using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's account, on GlobalController's object: the offline player kept in PlayerPrefs
/// until a Facebook login, then the Facebook player whose progress Parse keeps. Purchases,
/// friends, messages and brags go through here.
/// </summary>
public class UserManager : MonoBehaviour
{
    [SerializeField] private FacebookWrapper facebookWrapper;
    [SerializeField] private ParseWrapper parseWrapper;
    [SerializeField] private LocalDataWrapper localDataWrapper;
    [SerializeField] private CustomSoomlaStore store;

    private readonly List<UserData> friends = new List<UserData>();
    private readonly List<UserData> invitableFriends = new List<UserData>();
    private UserData currentUser;
    private bool connecting;

    public delegate void CurrentUserChangedHandler(object sender, UserDataChangedArgs args);
    public delegate void PurchasedItemHandler(object sender, PurchasedItemArgs args);

    private event CurrentUserChangedHandler CurrentUserChanged;
    private event PurchasedItemHandler PurchasedItem;

    #region Properties

    public FacebookWrapper FacebookWrapper { get { return facebookWrapper; } }
    public ParseWrapper ParseWrapper { get { return parseWrapper; } }
    public LocalDataWrapper LocalDataWrapper { get { return localDataWrapper; } }

    public UserData CurrentUser
    {
        get
        {
            return currentUser;
        }
        set
        {
            if (currentUser != null && currentUser != value)
            {
                currentUser.IsCurrentUser = false;
            }
            currentUser = value;
            currentUser.IsCurrentUser = true;
            if (CurrentUserChanged != null)
            {
                CurrentUserChanged(this, new UserDataChangedArgs(currentUser));
            }
        }
    }

    /// <summary>The level and score of the last game played, -1 when none.</summary>
    public int LastLevel { get; set; }
    public int LastScore { get; set; }

    #endregion

    #region Account

    /// <summary>
    /// Facebook login, then, once the Facebook profile is read, the Parse login that loads the saves.
    /// </summary>
    public void Login()
    {
        connecting = true;
        facebookWrapper.Login();
    }

    public void Logout()
    {
        AbortConnection();
        facebookWrapper.Logout();
        parseWrapper.Logout();
        friends.Clear();
        invitableFriends.Clear();
        CurrentUser = localDataWrapper.OfflineUser;
    }

    public void AbortConnection()
    {
        connecting = false;
        StopAllCoroutines();
        facebookWrapper.AbortConnection();
        parseWrapper.AbortConnection();
    }

    /// <summary>The offline player's saves in PlayerPrefs, the logged-in player's on Parse.</summary>
    public void SaveData()
    {
        if (currentUser.Offline)
        {
            localDataWrapper.SaveData(currentUser);
        }
        else
        {
            parseWrapper.SaveData(currentUser);
        }
    }

    public void SetCurrentLevel(int level)
    {
        currentUser.CurrentLevel = level;
    }

    /// <summary>Opens the barrier after this level for good.</summary>
    public void UnlockLevel(int level)
    {
        currentUser.SetUnlockedLevel(level, true);
        SaveData();
    }

    private void OnLoggedIn(object sender, LoggedInArgs args)
    {
        if (connecting && args.Success)
        {
            StartCoroutine(LoginParse());
        }
        connecting = false;
    }

    private IEnumerator LoginParse()
    {
        while (currentUser.Offline || !currentUser.InitializedFacebook)
        {
            yield return null;
        }
        TakeOfflineProgress(localDataWrapper.OfflineUser);
        parseWrapper.Login();
    }

    /// <summary>
    /// The offline player's progress goes to the Facebook player: a new Parse row is made with it,
    /// while an existing row keeps its inventory and the higher scores and level.
    /// </summary>
    private void TakeOfflineProgress(UserData offline)
    {
        UserInventory from = offline.Inventory;
        UserInventory to = currentUser.Inventory;
        to.Gold = from.Gold;
        to.ExtraMoves = from.ExtraMoves;
        to.Hearts = from.Hearts;
        to.MultiColourBomb = from.MultiColourBomb;
        to.PaperKite = from.PaperKite;
        to.HeartsExtension = from.HeartsExtension;
        currentUser.CurrentLevel = offline.CurrentLevel;
        currentUser.SetUnlockedLevel(20, offline.UnlockedLevel(20));
        currentUser.SetUnlockedLevel(33, offline.UnlockedLevel(33));
        for (int level = 1; level <= Singleton<GlobalController>.Instance.LevelManager.LevelCount; level++)
        {
            currentUser.GetLevelData(level).Score = offline.GetLevelData(level).Score;
            currentUser.GetLevelData(level).PlayedMinigame = offline.GetLevelData(level).PlayedMinigame;
        }
    }

    #endregion

    #region Friends

    public void AddFriend(UserData user, bool invitable)
    {
        (invitable ? invitableFriends : friends).Add(user);
    }

    public void ClearFriends(bool invitable)
    {
        (invitable ? invitableFriends : friends).Clear();
    }

    /// <summary>The friends who play.</summary>
    public UserData[] GetFriends()
    {
        return friends.ToArray();
    }

    /// <summary>At most max friends who play, or who can be invited.</summary>
    public List<UserData> GetFriends(bool invitable, int max)
    {
        List<UserData> source = invitable ? invitableFriends : friends;
        return source.GetRange(0, Mathf.Min(max, source.Count));
    }

    public UserData GetUserData(string id)
    {
        if (currentUser != null && currentUser.Id == id)
        {
            return currentUser;
        }
        return friends.Find(friend => friend.Id == id) ?? invitableFriends.Find(friend => friend.Id == id);
    }

    /// <summary>The place of the user's score on the level among the player and the friends, from 1.</summary>
    public int CalculateRanking(UserData user, int level)
    {
        int score = user.GetLevelData(level).Score;
        int ranking = 1;
        List<UserData> players = new List<UserData>(friends);
        players.Add(currentUser);
        foreach (UserData player in players)
        {
            if (player != user && player.GetLevelData(level).Score > score)
            {
                ranking++;
            }
        }
        return ranking;
    }

    public bool IsRequestable(UserData user)
    {
        return !user.Invitable && currentUser.CanSendMessage(user.Id, UserNotificationType.HeartRequest.ToString());
    }

    public bool IsGiftable(UserData user)
    {
        return !user.Invitable && currentUser.CanSendMessage(user.Id, UserNotificationType.HeartGift.ToString());
    }

    public void SendNotification(string[] recipientIds, UserNotificationType type, string message)
    {
        facebookWrapper.SendMessage(recipientIds, type, message);
    }

    public void InviteFriends(UserData[] users, Facebook.FacebookDelegate callback = null, string callbackObjectName = "")
    {
        facebookWrapper.InviteFriends(users, callback, callbackObjectName);
    }

    public void BragOutscoredFriend(UserData friend, int level, Action callback)
    {
        facebookWrapper.BragOutscoredFriend(friend, level, callback);
    }

    public void BragPassedFriend(UserData friend, int level, Action callback)
    {
        facebookWrapper.BragPassedFriend(friend, level, callback);
    }

    #endregion

    #region Purchases

    /// <summary>Buys the item with gold; false when the player can't afford it.</summary>
    public bool Buy(ParsePurchasableItem item)
    {
        if (!item.IsPurchasable(currentUser) || currentUser.Inventory.Gold < item.Price)
        {
            return false;
        }

        item.ProcessPurchase(currentUser);
        SaveData();
        return true;
    }

    /// <summary>Buys the gold pack from the store; the answer comes through OnPurchasedItem.</summary>
    public bool Buy(StoreVirtualCurrencyPack pack)
    {
        return store.Buy(pack);
    }

    /// <summary>Gives the item for free (a prize).</summary>
    public void Award(ParsePurchasableItem item)
    {
        item.ProcessPurchase(currentUser, true);
        SaveData();
    }

    public void OnPurchasedItem(bool success)
    {
        if (PurchasedItem != null)
        {
            PurchasedItem(this, new PurchasedItemArgs(success));
        }
    }

    public void RegisterPurchasedItemListener(PurchasedItemHandler handler)
    {
        PurchasedItem += handler;
    }

    public void UnregisterPurchasedItemListener(PurchasedItemHandler handler)
    {
        PurchasedItem -= handler;
    }

    #endregion

    public void RegisterCurrentUserChangedListener(CurrentUserChangedHandler handler)
    {
        CurrentUserChanged += handler;
    }

    public void UnregisterCurrentUserChangedListener(CurrentUserChangedHandler handler)
    {
        CurrentUserChanged -= handler;
    }

    private void Awake()
    {
        LastLevel = -1;
        LastScore = -1;
        localDataWrapper.Initialize();
        facebookWrapper.RegisterLoginListener(OnLoggedIn);
        CurrentUser = localDataWrapper.OfflineUser;
    }
}
