/*
 * Tracks which configured achievements the current user has earned and sends newly earned ones to
 * an achievement platform. Awake builds lookup tables from the Inspector array. Start, or the
 * first refresh if that comes sooner, gets the level and user managers from GlobalController,
 * initializes the platform and subscribes to user changes. Level events and user changes call
 * RefreshAchievements. It checks the unfinished achievements of the requested types against one
 * level's data, stores progress 100 on the user and reports each newly completed achievement to
 * the platform.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager : MonoBehaviour
{
    [Header("Achievements")]
    [SerializeField] private Game.Achievement[] achievements;

    [Header("Platforms")]
    [SerializeField] private GooglePlayWrapper googlePlayWrapper;

    /// <summary>
    /// Filled once in InitializeInternals; when two achievements share an id, the later one in the
    /// array replaces the earlier entry.
    /// </summary>
    private Dictionary<string, Game.Achievement> achievementByExternalId;
    private Dictionary<AchievementIdentifier, Game.Achievement> achievementByInternalId;
    /// <summary>
    /// Has keys only for types with at least one configured achievement, so looking up any other
    /// type throws KeyNotFoundException.
    /// </summary>
    private Dictionary<AchievementType, List<Game.Achievement>> achievementByType;

    /// <summary>
    /// Each Initialize method sets its flag before doing its work, so repeated or re-entrant calls
    /// return at once.
    /// </summary>
    private bool initializedExternals;
    private bool initializedInternals;

    private LevelManager levelManager;
    private UserManager userManager;

    private IAchievementPlatform platform;

    #region MonoBehaviour

    private void Awake()
    {
        InitializeInternals();
    }

    private void Start()
    {
        InitializeExternals();
    }

    #endregion

    #region Public Methods

    public void OnAchieved(Game.Achievement achievement)
    {
        platform.OnAchieved(achievement);
    }
    
    public void OnBeatLevel(int level)
    {
        RefreshAchievements(level, AchievementType.BeatLevelMode, AchievementType.BeatLevelNumber, AchievementType.BeatMechanics);
    }
    
    public void OnBrokeBarrier(int level)
    {
        RefreshAchievements(level, AchievementType.BreakBarrier);
    }

    public void RefreshAchievements()
    {
        // The user manager is only fetched in InitializeExternals, so that call has to come first.
        InitializeExternals();

        UserData userData = userManager.CurrentUser;
        
        if (userData == null)
            return;
        
        RefreshAchievements(userData.CurrentLevel, new[] { AchievementType.BeatLevelNumber });

        // Barriers use fixed levels: once level 20 is unlocked, barrier achievements are tested
        // against level 21's data, and once 33 is unlocked, against level 34's.
        if (userData.UnlockedLevel(20))
        {
            RefreshAchievements(21, new[] { AchievementType.BreakBarrier });
        }

        if (userData.UnlockedLevel(33))
        {
            RefreshAchievements(34, new[] { AchievementType.BreakBarrier });
        }
    }

    public void ShowAchievementsUI()
    {
        if (Social.localUser.authenticated)
        {
            platform.ShowAchievementsUI();
        }
        else
        {
            // Passes itself as the callback, so after a successful sign-in this method runs again
            // and then opens the UI.
            platform.Authenticate(ShowAchievementsUI);
        }
    }

    #endregion

    #region Private Methods

    private void InitializeExternals()
    {
        if (initializedExternals)
            return;

        initializedExternals = true;
        
        InitializeInternals();

        GlobalController gController = Singleton<GlobalController>.Instance;

        levelManager = gController.LevelManager;
        userManager = gController.UserManager;

        platform.Initialize();
        
        userManager.RegisterCurrentUserChangedListener(OnCurrentUserChanged);
        // CurrentUser is dereferenced here, so a current user must already exist when externals
        // are first initialized.
        userManager.CurrentUser.RegisterUserChangedListener(OnUserChanged);
    }

    private void InitializeInternals()
    {
        if (initializedInternals)
            return;

        initializedInternals = true;

        SelectPlatform();

        achievementByExternalId = new Dictionary<string, Game.Achievement>();
        achievementByInternalId = new Dictionary<AchievementIdentifier, Game.Achievement>();
        achievementByType = new Dictionary<AchievementType, List<Game.Achievement>>();
        
        foreach (Game.Achievement achievement in achievements)
        {
            achievementByExternalId[achievement.ExternalId] = achievement;
            achievementByInternalId[achievement.InternalId] = achievement;

            if (!achievementByType.ContainsKey(achievement.Type))
            {
                achievementByType[achievement.Type] = new List<Game.Achievement>();
            }
            
            achievementByType[achievement.Type].Add(achievement);
        }
    }

    private void RefreshAchievements(int level, params AchievementType[] types)
    {
        InitializeExternals();

        LevelData levelData = levelManager.GetLevel(level);

        // An unknown level number gives null data, and the refresh then ends without checking any
        // type.
        if (levelData == null)
            return;

        UserAchievementData data = userManager.CurrentUser.AchievementData;
        
        foreach (AchievementType type in types)
        {
            foreach (Game.Achievement achievement in achievementByType[type])
            {
                // Progress of exactly 100 marks an achievement as already earned, so it is never
                // reported twice.
                if (data.GetProgress(achievement.InternalId) == 100f)
                    continue;

                if (achievement.IsComplete(levelData))
                {
                    data.SetProgress(achievement.InternalId, 100f);
                    OnAchieved(achievement);
                }
            }
        }
    }

    private void SelectPlatform()
    {
        platform = googlePlayWrapper;
    }

    #endregion

    #region Event Listeners

    private void OnCurrentUserChanged(object sender, UserDataChangedArgs args)
    {
        // Removing the handler before adding it keeps it from being attached twice to the same
        // user.
        userManager.CurrentUser.UnregisterUserChangedListener(OnUserChanged);
        userManager.CurrentUser.RegisterUserChangedListener(OnUserChanged);

        if (args.User.CurrentLevel <= 0)
            return;

        RefreshAchievements();
    }

    private void OnUserChanged(object sender, UserDataChangedArgs args)
    {
        // A user that is no longer current detaches this handler and is otherwise ignored.
        if (!args.User.IsCurrentUser)
        {
            args.User.UnregisterUserChangedListener(OnUserChanged);
            return;
        }

        if (args.User.CurrentLevel <= 0)
            return;

        RefreshAchievements();
    }

    #endregion
}
