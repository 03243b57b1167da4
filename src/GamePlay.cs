/*
 * Runs one level of a grid-matching game in the main scene. StartLevel loads the level data,
 * spends a life, sets up missions and objective panels, loads the grid map, and then enables
 * hints, idle animations and vines. A player drag runs through StartDragging, DraggingCoroutine
 * and EndDrag, which releases the item, resolves matches and calls CheckObjectives.
 * CheckObjectives chooses one of three paths: failure, continued play on score levels, or
 * completion. Completion turns leftover moves into bombs and score, saves progress and shows the
 * completion panels. Initialize caches the controllers and panels that every later step uses, and
 * Start and StartLevel both call it while the initialized flag is unset.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GamePlay : Singleton<GamePlay>
{
    public delegate void OnGamePauseHandler();

    public delegate void OnMovePlayedHandler();

    public delegate void OnMoveStartedHandler();

    /// <summary>
    /// Only read and written through ScreenFaded; nothing in this class acts on it.
    /// </summary>
    private bool screenFaded;

    [SerializeField]
    private bool disableMinigame;

    /// <summary>
    /// Set once the windmill launches so later bonus wins in the same level don't launch it again;
    /// this class never resets it.
    /// </summary>
    private bool processedMinigame;

    [SerializeField]
    private TutorialInGame ingameTutorial;

    [SerializeField]
    private UISprite fadePanel;

    [SerializeField]
    private GameObject boardRoot;

    /// <summary>
    /// Cached from the grid in Initialize; it is hidden and shown together with BoardRoot.
    /// </summary>
    private GameObject decorationRoot;

    [SerializeField]
    private UIProgressBar scoreBarWeb;

    [SerializeField]
    private UIProgressBar scoreBarMobile;

    [SerializeField]
    private UILabel scoreLabelWeb;

    [SerializeField]
    private UILabel scoreLabelMobile;

    [SerializeField]
    private MovesBar movesBarWeb;

    [SerializeField]
    private MovesBar movesBarMobile;

    [SerializeField]
    private StarBar starBarWeb;

    [SerializeField]
    private StarBar starBarMobile;

    [SerializeField]
    private HintSystem hintSubsystem;

    [SerializeField]
    private List<IdleAnimationSystem> idleAnimationSubsystems;

    [SerializeField]
    private VineController vineController;

    /// <summary>
    /// Starts at -1, is overwritten by Initialize from GlobalController, and is then passed to
    /// StartLevel by Start.
    /// </summary>
    [SerializeField]
    private int currentLevel = -1;

    /// <summary>
    /// ShowLevelCompletePanels picks the first entry whose UnlockedAtLevel equals the user's saved
    /// current level.
    /// </summary>
    [SerializeField]
    private ParsePurchasableItem[] unlockableBoosters;

    [SerializeField]
    private Panel objectivesPopupMobile;

    [SerializeField]
    private Panel objectivesPopupWeb;

    [SerializeField]
    private MiniGame minigames;

    private BoosterUnlockedPanel boosterUnlockedPanel;

    private LevelCompletePanel levelCompletePanel;

    private Panel levelCompletePopup;

    private LevelFailedPanel levelFailedPanel;

    private Panel levelFailedPopup;

    private LevelManager levelManager;

    private NoMoreMovesPanel noMoreMovesPanel;

    private IngameObjectivePanel ingameObjectivePanel;

    /// <summary>
    /// Keeps the running drag coroutine so StartDragging can stop it before starting another.
    /// </summary>
    private IEnumerator draggingEnumerator;

    private AchievementManager achievementManager;

    private AdManager adManager;

    private GlobalController globalController;

    private Grid grid;

    private UserManager userManager;

    /// <summary>
    /// Guards Initialize so that the calls from both Start and StartLevel cache references only
    /// once.
    /// </summary>
    private bool initialized;

    /// <summary>
    /// Limits the "Awesome" reward word in CheckObjectives to the first time the objective is
    /// reached.
    /// </summary>
    private bool reachedObjective;

    /// <summary>
    /// Stops ReturnToMap from requesting the map scene load more than once.
    /// </summary>
    private bool changingScene;

    /// <summary>
    /// The pause state lives on GlobalController, so reading and writing here share it with
    /// anything else using that controller.
    /// </summary>
    public bool GamePaused
    {
        get
        {
            return Singleton<GlobalController>.Instance.GamePaused;
        }

        set
        {
            Singleton<GlobalController>.Instance.GamePaused = value;
        }
    }

    public Item LastDraggedItem
    {
        get;
        set;
    }

    public Vector2 LastGridPosition
    {
        get;
        set;
    }

    public bool ScreenFaded
    {
        get
        {
            return screenFaded;
        }
        set
        {
            screenFaded = value;
        }
    }

    public TutorialInGame IngameTutorial
    {
        get
        {
            return ingameTutorial;
        }
        set
        {
            ingameTutorial = value;
        }
    }

    public UISprite FadePanel
    {
        get
        {
            return fadePanel;
        }
        set
        {
            fadePanel = value;
        }
    }

    public GameObject BoardRoot
    {
        get
        {
            return boardRoot;
        }
    }

    public int CurrentLevel
    {
        get
        {
            return currentLevel;
        }
    }

    /// <summary>
    /// The unprefixed ScoreBar, ScoreLabel, MovesBar, StarBar and ObjectivesPopup all return the
    /// mobile variants; the web fields are reached only through the Web-named properties.
    /// </summary>
    public UIProgressBar ScoreBar
    {
        get
        {
            return scoreBarMobile;
        }
    }

    public UIProgressBar ScoreBarWeb
    {
        get
        {
            return scoreBarWeb;
        }
    }

    public UIProgressBar ScoreBarMobile
    {
        get
        {
            return scoreBarMobile;
        }
    }

    public UILabel ScoreLabel
    {
        get
        {
            return scoreLabelMobile;
        }
    }

    public UILabel ScoreLabelWeb
    {
        get
        {
            return scoreLabelWeb;
        }

        set
        {
            scoreLabelWeb = value;
        }
    }

    public UILabel ScoreLabelMobile
    {
        get
        {
            return scoreLabelMobile;
        }

        set
        {
            scoreLabelMobile = value;
        }
    }

    /// <summary>
    /// Static, so it stays readable without the instance; StartLevel assigns it from LevelManager.
    /// </summary>
    public static LevelData CurrentLevelData { get; private set; }

    /// <summary>
    /// Static counter that StartLevel resets to zero and DecrementMoves increments on every move,
    /// whatever the mode.
    /// </summary>
    public static int MovesPlayed { get; set; }

    /// <summary>
    /// Every write, including each decrement in ProcessMovesLeft, raises OnMoveStarted. For
    /// time-limit levels, SaveTimeLeft treats this value as time remaining.
    /// </summary>
    public int MovesRemaining
    {
        get
        {
            return MovesBar.MovesRemaining;
        }
        set
        {
            MovesBar.MovesRemaining = value;
            OnMoveStarted();
        }
    }

    public MovesBar MovesBar
    {
        get
        {
            return movesBarMobile;
        }
    }

    public StarBar StarBar
    {
        get
        {
            return starBarMobile;
        }
    }

    public HintSystem HintSubsystem
    {
        get
        {
            return hintSubsystem;
        }

        private set
        {
            hintSubsystem = value;
        }
    }

    public List<IdleAnimationSystem> IdleAnimationSubsystems
    {
        get
        {
            return idleAnimationSubsystems;
        }

        private set
        {
            idleAnimationSubsystems = value;
        }
    }

    public VineController VineController
    {
        get
        {
            return vineController;
        }

        private set
        {
            vineController = value;
        }
    }

    private Panel ObjectivesPopup
    {
        get
        {
            return objectivesPopupMobile;
        }
    }

    public MiniGame Minigames
    {
        get
        {
            return minigames;
        }
    }

    public RuleBook RuleBook { get; private set; }

    public bool PreviewMoveEffectEnabled { get; set; }

    // Event for when the player plays a move on the board.
    public event OnMovePlayedHandler onMoveFinishedHandler;

    public event OnMoveStartedHandler onMoveStartedHandler;

    public event OnGamePauseHandler onGamePauseHandler;

    /// <summary>
    /// Marks the scene as Main, clears any input block and pause left over from a previous scene,
    /// and takes the RuleBook from the same GameObject.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Singleton<GlobalController>.Instance.CurrentScene = SceneType.Main;

        InputFlags.BlockedInput = false;

        RuleBook = GetComponent<RuleBook>();
        GamePaused = false;
    }

    /// <summary>
    /// Called after each resolved move. The first branch handles running out of moves without a
    /// win. The second handles a win: score levels keep playing while moves remain, and other
    /// levels run the end sequence. The third runs the minigame when only bonus missions are met.
    /// Any branch that doesn't exit early falls through to re-enable combo words.
    /// </summary>
    public IEnumerator CheckObjectives()
    {
        // Fail check: no moves left and the main missions are not met.
        if (Singleton<GamePlay>.Instance.MovesRemaining <= 0
              && !Singleton<MissionManager>.Instance.IsWin())
        {
            // Input stays blocked and the board stays hidden; ReturnToBoard is what undoes both.
            InputFlags.BlockedInput = true;

            yield return new WaitForSeconds(0.5f);

            BoardRoot.SetActive(false);
            decorationRoot.SetActive(false);

            if (CurrentLevelData.Mode == GameMode.TimeLimit)
            {
                FailLevel();
            }
            else
            {
                noMoreMovesPanel.Show();
            }

            yield break;
        }
        else if (Singleton<GamePlay>.Instance.MovesRemaining >= 0
            && Singleton<MissionManager>.Instance.IsWin())
        {
            // Combo words are switched off while the bonus minigame runs.
            if (Singleton<MissionManager>.Instance.IsBonusWin())
            {
                RewardWordPanel.ComboWordsEnabled = false;
                yield return StartCoroutine(ProcessMinigame());
            }

            // The word appears only if it hasn't appeared this level and the windmill is not
            // currently active.
            if ((!Singleton<GamePlay>.Instance.reachedObjective)
                && !minigames.Windmill.Initialized)
            {
                Singleton<GamePlay>.Instance.reachedObjective = true;

                Singleton<MainSceneController>.Instance.RewardWordPanel.Show(
                    RewardWordIdentifier.Awesome, true, false, true);
            }

            InputFlags.BlockedInput = true;

            // Score levels don't end as soon as the target is reached. With 3 moves left, input is
            // unblocked and the method exits; the level completes only when MovesRemaining is 0.
            // IsLevelComplete applies the same rule.
            if (CurrentLevelData.ContainsMission(MissionType.Score)
                && Singleton<GamePlay>.Instance.MovesRemaining > 0)
            {
                InputFlags.BlockedInput = false;

                Singleton<MainSceneController>.Instance.RewardWordPanel.Show(
                    Singleton<Grid>.Instance.ComboCount, false, true, true);

                RewardWordPanel.ComboWordsEnabled = true;
                yield break;
            }

            RewardWordPanel.ComboWordsEnabled = false;

            // Records that this win moves the player past their saved level;
            // ShowLevelCompletePanels reads the flag later.
            if (globalController.CurrentLevel > userManager.CurrentUser.CurrentLevel)
            {
                globalController.UnlockedLevel = true;
            }

            // Must run before ProcessMovesLeft, which counts MovesRemaining down and would change
            // the time recorded.
            SaveTimeLeft();

            // Locks the objective panel's interface for the whole end-of-level sequence.
            this.ingameObjectivePanel.SetLockedInterface(true, true);
            this.ingameObjectivePanel.LockedInterfaceLock = true;

            if (Singleton<GlobalController>.Instance.PanelManager.CurrentPanel != this.ingameObjectivePanel)
            {
                this.ingameObjectivePanel.Show();
            }

            // Leftover moves become score and bomb explosions before the board is hidden.
            yield return StartCoroutine(ProcessMovesLeft());
            yield return new WaitForSeconds(0.5f);

            BoardRoot.SetActive(false);
            decorationRoot.SetActive(false);

            userManager.CurrentUser.LifeData.TimeSync(false);

            // Waits for any reward word to finish so it doesn't overlap the completion popup.
            while (RewardWordPanel.WordShowing)
            {
                yield return null;
            }

            yield return StartCoroutine(ShowPopup(levelCompletePopup));

            Singleton<SoundManager>.Instance.PauseAll(AudioSourcePoolType.SoundEffect);
            // A victory adds a life back after the SubtractLife in StartLevel; the failure path
            // adds none.
            userManager.CurrentUser.LifeData.AddLife(false, false);

            // Don't step backwards from the user's current level.
            if (globalController.CurrentLevel > userManager.CurrentUser.CurrentLevel)
            {
                // The user's saved level only moves forward, so replaying an earlier level leaves
                // it unchanged.
                userManager.SetCurrentLevel(globalController.CurrentLevel);
            }

            SaveLevelData(true);

            ShowLevelCompletePanels();
        }
        else if (CurrentLevelData.StartingLimit >= 0 && Singleton<MissionManager>.Instance.IsBonusWin())
        {
            // Not won and not failed, but the bonus missions are met: the minigame runs mid-level.
            yield return StartCoroutine(ProcessMinigame());
        }

        // Also reached after the completion branch, since that branch does not exit early.
        Singleton<MainSceneController>.Instance.RewardWordPanel.Show(Singleton<Grid>.Instance.ComboCount, false, true, true);
        RewardWordPanel.ComboWordsEnabled = true;

        // For score levels still in play, input is unblocked so the player can keep matching.
        if (CurrentLevelData.ContainsMission(MissionType.Score)
            && Singleton<GamePlay>.Instance.MovesRemaining > 0)
        {
            InputFlags.BlockedInput = false;

            Singleton<MainSceneController>.Instance.RewardWordPanel.Show(
                Singleton<Grid>.Instance.ComboCount, false, true, true);

            RewardWordPanel.ComboWordsEnabled = true;

            yield break;
        }
    }

    /// <summary>
    /// Time-limit levels count the move in MovesPlayed but leave MovesRemaining unchanged.
    /// </summary>
    public void DecrementMoves()
    {
        ++MovesPlayed;

        if (CurrentLevelData.Mode == GameMode.MoveLimit)
        {
            MovesRemaining--;
        }
    }

    /// <summary>
    /// Updates the score bar, label and stars only when a score mission exists; the objectives
    /// panel is refreshed either way.
    /// </summary>
    public void DisplayScore()
    {
        Mission scoreObjective = MissionManager.GetPlayerMission(MissionType.Score);
        Mission[] objectives = CurrentLevelData.GetMainMissions();
        int bestStarTarget = CurrentLevelData.StarTargets.Max();

        if (scoreObjective != null)
        {
            int sumOfObjectives = 0;
            foreach (Mission objective in objectives)
            {
                sumOfObjectives += objective.Amount;
            }

            // The bar's full range is the larger of the best star target and the sum of all main
            // mission amounts.
            var maxTarget = Mathf.Max(bestStarTarget, sumOfObjectives);
            // Despite the name, this is Atan(0.97), about 0.770 rad, so Tan(t * piOver4) maps t
            // from 0..1 onto 0..0.97. The bar therefore never quite fills and grows slowly at
            // first. For example, a score of 5000 against a range of 10000 gives t = 0.5,
            // tan(0.385) ≈ 0.405.
            var piOver4 = Mathf.Atan(0.97f);
            // InverseLerp clamps t, so scores above maxTarget show as 0.97.
            var t = Mathf.InverseLerp(0, maxTarget, scoreObjective.Amount);

            ScoreBar.value = Mathf.Tan(t * piOver4);
            ScoreLabel.text = scoreObjective.Amount.ToString();
            StarBar.UpdateStars();

        }

        ingameObjectivePanel.UpdateObjectives();
    }

    /// <summary>
    /// Stops every coroutine on this component, including any running drag, end-of-level sequence
    /// or StartLevel, before the fail sequence starts.
    /// </summary>
    public void FailLevel()
    {
        StopAllCoroutines();
        StartCoroutine(FailLevelCoroutine());
    }

    /// <summary>
    /// Syncs life timing, records the loss, then shows the failure popup and, once it has finished
    /// showing, the failure panel.
    /// </summary>
    IEnumerator FailLevelCoroutine()
    {
        userManager.CurrentUser.LifeData.TimeSync(false);

        SaveLevelData(false);

        yield return StartCoroutine(ShowPopup(levelFailedPopup));

        levelFailedPanel.Show();
    }

    /// <summary>
    /// Caches the global controllers and main-scene panels; later methods use these fields without
    /// null checks.
    /// </summary>
    private void Initialize()
    {
        initialized = true;

        // Acquire references from other (global) controllers.
        globalController = Singleton<GlobalController>.Instance;
        achievementManager = globalController.AchievementManager;
        adManager = globalController.AdManager;
        levelManager = globalController.LevelManager;
        grid = Singleton<Grid>.Instance;
        userManager = globalController.UserManager;

        // Panels
        MainSceneController mainSceneController = Singleton<MainSceneController>.Instance;
        boosterUnlockedPanel = mainSceneController.BoosterUnlockedPanel;
        levelCompletePanel = mainSceneController.LevelCompletePanel;
        levelCompletePopup = mainSceneController.LevelCompletePopup;
        levelFailedPanel = mainSceneController.LevelFailedPanel;
        levelFailedPopup = mainSceneController.LevelFailedPopup;
        noMoreMovesPanel = mainSceneController.NoMoreMovesPanel;
        ingameObjectivePanel = mainSceneController.IngameObjectivePanel;

        PreviewMoveEffectEnabled = true;

        decorationRoot = grid.DecorationRoot.gameObject;

        // Replaces any inspector value with the level chosen in GlobalController.
        currentLevel = Singleton<GlobalController>.Instance.CurrentLevel;
    }

    /// <summary>
    /// Returns true only when the missions are won and, on score levels, no moves remain; this
    /// matches CheckObjectives' completion test.
    /// </summary>
    public bool IsLevelComplete()
    {
        if (Singleton<GamePlay>.Instance.MovesRemaining >= 0
            && Singleton<MissionManager>.Instance.IsWin())
        {
            if (CurrentLevelData.ContainsMission(MissionType.Score)
                    && Singleton<GamePlay>.Instance.MovesRemaining > 0)
            {
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Handlers run before the flag flips, so they see the old GamePaused value.
    /// </summary>
    private void OnPause()
    {
        if (onGamePauseHandler != null)
        {
            onGamePauseHandler();
        }
    }

    public void OnMoveFinished()
    {
        if (onMoveFinishedHandler != null)
        {
            onMoveFinishedHandler();
        }
    }

    public void OnMoveStarted()
    {
        if (onMoveStartedHandler != null)
        {
            onMoveStartedHandler();
        }
    }

    /// <summary>
    /// Only the first main mission's description is shown, written into the popup's first UILabel,
    /// and inactive children are included in the search.
    /// </summary>
    private IEnumerator ShowObjectives()
    {
        var data = CurrentLevelData;
        var missions = data.GetMainMissions();
        var objectiveString = missions[0].Type.GetData().GetObjectiveDescription(missions[0].Amount);
        var label = ObjectivesPopup.GetComponentsInChildren<UILabel>(true)[0];
        label.text = objectiveString;
        yield return StartCoroutine(ObjectivesPopup.ShowCoroutine(null));
    }

    /// <summary>
    /// Hides the in-game objective panel first so it doesn't stay over the popup.
    /// </summary>
    private IEnumerator ShowPopup(Panel popup)
    {
        ingameObjectivePanel.Hide();
        yield return StartCoroutine(popup.ShowCoroutine(null));
    }

    private void Start()
    {
        if (!initialized)
        {
            Initialize();
        }

        StartCoroutine(StartLevel(currentLevel));
    }

    /// <summary>
    /// The order matters. Level data and missions are set up first, then the objectives popup is
    /// shown and finishes, then the grid is sized and loaded, and only after that are hints,
    /// animations, vines and the tutorial enabled. Input is blocked at the start.
    /// </summary>
    private IEnumerator StartLevel(int level)
    {
        InputFlags.BlockedInput = true;

        if (!initialized)
        {
            Initialize();
        }

        currentLevel = level;
        CurrentLevelData = levelManager.GetLevel(currentLevel);
        userManager.CurrentUser.LifeData.TimeSync(false);
        // A life is spent when the level starts; only a victory returns it.
        userManager.CurrentUser.LifeData.SubtractLife();

        Singleton<MissionManager>.Instance.InitializeMissions(CurrentLevelData.MainMissions, CurrentLevelData.BonusMissions);

        this.ingameObjectivePanel.SetPrimaryObjective(CurrentLevelData.GetMainMissions());
        this.ingameObjectivePanel.SetSecondaryObjective(new Mission[] { CurrentLevelData.GetBonusMission() });

        GamePlay.MovesPlayed = 0;
        yield return StartCoroutine(ShowObjectives());

        this.ingameObjectivePanel.Show();

        // Columns become the x size and rows the y size; this must be set before LoadMap builds
        // the cells.
        grid.GridSize = new Vector2(CurrentLevelData.Columns, CurrentLevelData.Rows);
        Singleton<SoundManager>.Instance.Play(AudioType.GameMusic);
        yield return StartCoroutine(grid.LoadMap(CurrentLevelData.Map));

        // Counted after the map has loaded, so this is the number of lotus flowers on the starting
        // board.
        LotusFlower.StartingAmount = Singleton<Grid>.Instance.GetCellList(new ItemType[] { ItemType.LotusFlower }).Count;

        if (CurrentLevelData.Mode == GameMode.TimeLimit)
        {
            // Enable clock
            yield return StartCoroutine(Singleton<MainSceneController>.Instance.Clock.ShowCoroutine(null));
        }

        HintSubsystem.Enable();

        foreach (var idleAnimationSubsystem in idleAnimationSubsystems)
        {
            idleAnimationSubsystem.Enable();
        }

        VineController.Initialize();

        // The tutorial activates only if Settings allows tutorials and the first scripted play is
        // not event-driven.
        if (Singleton<Settings>.Instance.LaunchTutorials()
            && !globalController.ScriptedLevel.Plays[0].EventDriven)
        {
            ingameTutorial.Activate();
        }

        globalController.SessionGamesPlayed++;
    }

    /// <summary>
    /// Converts each remaining move into score, with some moves also turning a colour item into a
    /// straight bomb. It detonates bombs periodically and finally clears every bomb left on the
    /// board.
    /// </summary>
    private IEnumerator ProcessMovesLeft()
    {
        HintSubsystem.Disable();
        MovesBar.StopAlarm();
        MovesBar.AlarmDisabled = true;

        // The candidate colour items are collected once, before the loop.
        List<Cell> cells = Singleton<Grid>.Instance.GetCellList(new ItemType[] { ItemType.ColorItem });
        // Bombs already on the board go off before any conversions.
        yield return StartCoroutine(TriggerAllBombs(false));
        while (Singleton<GamePlay>.Instance.MovesRemaining > 0 && cells.Count > 0)
        {
            // Only even counts create a bomb. From 5 moves, the counts seen are 5, 4, 3, 2 and 1,
            // so 2 bombs are made and 5 move scores are added.
            if (Singleton<GamePlay>.Instance.MovesRemaining % 2 == 0)
            {
                Cell cell = cells.GetRandom(true);
                Item item = cell.Item;
                ContentType lastContentType = item.ContentType;
                item.Type = ItemType.StraightBomb;
                item.ContentType = new ContentType(item.ContentType.MainType, item.ContentType.SubType);
                item.GetBehaviour<StraightBomb>(ItemType.StraightBomb).Orientation = OrientationExtension.GetRandom();
                item.RefreshSprite();
                Singleton<SoundManager>.Instance.Play(AudioType.BombCreateEndgame);
                cell.GeneratedItem = true;
                cell.Matched = true;
                // The match effect uses the item's previous content type, saved before the item
                // became a bomb.
                item.DoMatchEffect(lastContentType);
            }

            Singleton<MissionManager>.Instance.AddScore(ScoreValues.MoveRemaining, MissionType.Score);

            MovesRemaining--;

            // If the score added here completes the bonus missions, the reward word is hidden and
            // the minigame runs; processedMinigame keeps this to one run.
            if (Singleton<MissionManager>.Instance.IsBonusWin())
            {
                if (Singleton<MainSceneController>.Instance.RewardWordPanel.IsShowing)
                {
                    Singleton<MainSceneController>.Instance.RewardWordPanel.Hide();
                    yield return new WaitForSeconds(0.5f);
                }

                yield return StartCoroutine(ProcessMinigame());
            }

            yield return new WaitForSeconds(0.2f);

            // Checked after the decrement, so counting down from 23 detonates at 20, 10 and 0.
            if (Singleton<GamePlay>.Instance.MovesRemaining % 10 == 0)
            {
                yield return StartCoroutine(TriggerAllBombs(false));
                yield return grid.StartCoroutine(grid.FindMatchesRecursively(false, false));
            }
        }

        yield return new WaitForSeconds(0.8f);

        // Fires one random bomb per pass, resolving cascades each time, until no straight bombs
        // remain; a pass can leave bombs behind.
        while (Singleton<Grid>.Instance.GetCellList(new ItemType[] { ItemType.StraightBomb }).Count > 0)
        {
            yield return new WaitForSeconds(0.2f);
            yield return StartCoroutine(TriggerAllBombs(staggered: true));
            yield return grid.StartCoroutine(grid.FindMatchesRecursively(false, false));
        }
    }

    /// <summary>
    /// Launches the windmill at most once per level. It is skipped when disabled or when the saved
    /// data shows it was already played, and waits until Windmill.Initialized turns false. The
    /// local currentLevel hides the field and comes from GlobalController.
    /// </summary>
    private IEnumerator ProcessMinigame()
    {
        UserData currentUser = globalController.UserManager.CurrentUser;
        int currentLevel = globalController.CurrentLevel;
        if ((!disableMinigame) && (!processedMinigame))
        {
            bool playedMinigame = currentUser.GetLevelData(currentLevel).PlayedMinigame;

            if (playedMinigame)
            {
                yield break;
            }

            processedMinigame = true;

            minigames.Windmill.Launch();

            while (minigames.Windmill.Initialized)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Undoes the input block and hidden board from CheckObjectives' failure branch.
    /// </summary>
    public void ReturnToBoard()
    {
        InputFlags.BlockedInput = false;
        BoardRoot.SetActive(true);
        decorationRoot.SetActive(true);

        if (!this.ingameObjectivePanel.IsShowing)
        {
            this.ingameObjectivePanel.Show();
        }
    }

    public void ReturnToMap()
    {
        if (!changingScene)
        {
            changingScene = true;
            Singleton<SoundManager>.Instance.PauseAll();
            Singleton<GlobalController>.Instance.LoadMapScene(false);
        }
    }

    /// <summary>
    /// On victory, updates the best score, the first-win move count and the win count, then saves.
    /// On a loss, it only counts the loss and clears the last-level markers, without calling
    /// SaveData here.
    /// </summary>
    private void SaveLevelData(bool victory)
    {
        UserLevelData levelData = userManager.CurrentUser.GetLevelData(currentLevel);
        if (victory)
        {
            int score = MissionManager.GetPlayerMission(MissionType.Score).Amount;
            achievementManager.OnBeatLevel(CurrentLevel);
            userManager.LastLevel = currentLevel;
            // LastScore holds the previous best, recorded before it may be replaced below.
            userManager.LastScore = levelData.Score;

            if (score > levelData.Score)
            {
                levelData.Score = score;
            }

            // TotalMoves is recorded only on the first victory of a move-limit level.
            if (levelData.TotalVictories == 0 && CurrentLevelData.Mode == GameMode.MoveLimit)
            {
                levelData.TotalMoves = MovesPlayed;
            }

            ++levelData.TotalVictories;

            userManager.SaveData();
        }
        else
        {
            userManager.LastLevel = -1;
            userManager.LastScore = -1;
            ++levelData.TotalLosses;
        }
    }

    /// <summary>
    /// For the first win of a time-limit level, stores the time used. For example, a limit of 90
    /// with 25 left records 65.
    /// </summary>
    private void SaveTimeLeft()
    {
        UserLevelData levelData = userManager.CurrentUser.GetLevelData(currentLevel);
        if (levelData.TotalVictories == 0 && CurrentLevelData.Mode == GameMode.TimeLimit)
        {
            levelData.TotalTime = CurrentLevelData.StartingLimit - MovesRemaining;
        }
    }

    public void StartDragging(Item item, ScriptedPlay play)
    {
        if (draggingEnumerator != null)
        {
            StopCoroutine(draggingEnumerator);
        }

        LastDraggedItem = item;
        // Reset to (-1, -1) at the start of each drag.
        LastGridPosition = -Vector2.one;
        draggingEnumerator = DraggingCoroutine(item, play);
        StartCoroutine(draggingEnumerator);
    }

    /// <summary>
    /// Without staggering, every straight bomb present at the call is processed as one group in a
    /// single pass. With staggering, one random bomb is processed per pass until the list is empty.
    /// </summary>
    public IEnumerator TriggerAllBombs(bool staggered = false)
    {
        var cellList = Singleton<Grid>.Instance.GetCellList(new ItemType[] { ItemType.StraightBomb });
        var itemList = new List<Item>();

        foreach (Cell cell in cellList)
        {
            itemList.Add(cell.Item);
        }

        List<MatchGroup> matchGroups = new List<MatchGroup>();

        while (itemList.Count > 0)
        {
            MatchGroup matchGroup = staggered ? new MatchGroup(new Item[] { itemList.GetRandom(true) }) : new MatchGroup(itemList);
            matchGroup.CalculateCollateral();
            matchGroup.GroupType = new ContentType(MainContentType.Bomb, SubContentType.Typeless);
            matchGroups.Add(matchGroup);

            yield return StartCoroutine(Singleton<Grid>.Instance.ProcessMatches(matchGroups));

            matchGroups.Clear();

            if (!staggered)
            {
                itemList.Clear();
            }

            // Clears the match flags on every cell so the next pass, or later matching, starts
            // clean.
            foreach (Cell cell in grid.CellList)
            {
                cell.Processed = false;
                cell.Matched = false;
                cell.IsCollateral = false;
            }
        }
    }

    /// <summary>
    /// Waits while any input source is active. During the tutorial, it stops as soon as a swipe is
    /// detected if there is no scripted play or the direction differs from the play's. A swipe in
    /// the matching direction keeps it waiting.
    /// </summary>
    private IEnumerator DraggingCoroutine(Item item, ScriptedPlay play)
    {
        while (UICamera.CountInputSources() > 0)
        {
            yield return null;

            if (IngameTutorial.Activated)
            {
                if (InputFlags.DetectedSwipeDirection == CardinalDirection.None)
                {
                    continue;
                }

                if (play == null)
                {
                    break;
                }

                if (InputFlags.DetectedSwipeDirection != play.Direction)
                {
                    break;
                }
            }
        }

        StartCoroutine(EndDrag(item));
    }

    /// <summary>
    /// The interface stays locked through the release, the match cascade and the objective check,
    /// and is unlocked only afterwards.
    /// </summary>
    private IEnumerator EndDrag(Item item)
    {
        ingameObjectivePanel.SetLockedInterface(true, false);

        yield return StartCoroutine(item.OnDragDropRelease());

        yield return grid.StartCoroutine(grid.FindMatchesRecursively(true, true));
        yield return StartCoroutine(CheckObjectives());

        ingameObjectivePanel.SetLockedInterface(false, true);
    }

    public void SetPauseState()
    {
        OnPause();
        GamePaused = !GamePaused;
    }

    /// <summary>
    /// The local currentLevel is the user's saved level, which CheckObjectives has just raised when
    /// a new level was beaten. For example, a user at level 4 who beats level 5 is moved to 5, so a
    /// booster with UnlockedAtLevel 5 is shown first, with levelCompletePanel passed on to it.
    /// </summary>
    private void ShowLevelCompletePanels()
    {
        int currentLevel = userManager.CurrentUser.CurrentLevel;
        bool unlock = true;
        unlock &= globalController.UnlockedLevel;
        unlock &= currentLevel == globalController.CurrentLevel;
        if (unlock)
        {
            var unlockableBooster = unlockableBoosters.FirstOrDefault(x => x.UnlockedAtLevel == currentLevel);
            if (unlockableBooster != null)
            {
                boosterUnlockedPanel.SetItem(unlockableBooster);
                boosterUnlockedPanel.Show(levelCompletePanel);
                return;
            }
        }
        levelCompletePanel.Show();
    }
}
