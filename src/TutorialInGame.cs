/*
 * Runs a level's scripted tutorial as a sequence of plays, with tutorialSequence indexing the
 * scripted level's Plays. Activate does one of two things. It can open info panels, which
 * TriggerPanel and ProcessTutorialPanelButtonAction step through. Or it can start a dialogue
 * chain, where LaunchChangeDialogue shows the character and balloon, grays the board and lights
 * only the cells the current play names. Timed steps chain themselves after a wait that a tap can
 * shorten, while interactive steps advance from the gameplay move events. Deactivate undoes every
 * lock, highlight and fade and resets the sequence to -1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialInGame : Panel
{
    [SerializeField] private Tutorial tutorialPanels;

    [SerializeField] private UITexture animalTexture;
    [SerializeField] private Transform balloonTransform;
    [SerializeField] private UILabel balloonText;
    [SerializeField] private GameObject balloonTailUp;
    [SerializeField] private GameObject balloonTailDown;
    [SerializeField] private GameObject arrow;
    [SerializeField] private GameObject hand;

    [SerializeField] private Panel animalPopup;
    [SerializeField] private Panel balloon;
    [SerializeField] private Panel tutorialPanel;
    [SerializeField] private Panel pausePanel;

    [SerializeField] private BoxCollider userTappingArea;

    /// <summary>
    /// Set when the dialogue tutorial begins and cleared near the end of LaunchDeactivate; other
    /// code reads and writes it through EnableClipping.
    /// </summary>
    private bool enableClipping;
    /// <summary>
    /// Items that NonInteractionSequence turns white during a watched play; other code fills the
    /// list through MatchItems.
    /// </summary>
    private List<Item> matchItems;

    [SerializeField] private AnimationClip handDirection;
    [SerializeField] private AnimationClip tutorialHand;

    /// <summary>
    /// When true, OnMoveFinished starts the next step; when false, OnMoveStarted starts it.
    /// OnMoveStarted refreshes the flag from the upcoming play.
    /// </summary>
    private bool processAfterMatch = true;
    /// <summary>
    /// SetPosition parks an element here when its play names no grid cell.
    /// </summary>
    private Vector3 hiddenPosition;
    private Color textColor;

    /// <summary>
    /// Index of the current play in the scripted level's Plays. -1 means no step has started, and
    /// each advance increments it before PlayInfo is read.
    /// </summary>
    public int tutorialSequence = -1;

    private ScriptedLevel scriptedLevel;
    private GamePlay gameplay;
    private GlobalController globalController;
    private IngameBottomPanel ingameBottomPanel;
    private IngameObjectivePanel ingameObjectivePanel;
    private Grid grid;
    private UISpriteAnimator animator;

    /// <summary>
    /// One cell width in world units, set in Activate. SetPosition multiplies play offsets by it,
    /// so those offsets are counted in cells.
    /// </summary>
    private float offsetComponent;
    [SerializeField] private UITexture levelBackground;

    /// <summary>
    /// Set when a timed step starts waiting. A tap outside the panel clears it, which ends
    /// WaitForPlayerInput early.
    /// </summary>
    private bool waitingInput;

    #region Properties
    public List<Item> MatchItems
    {
        get
        {
            return this.matchItems;
        }
        set
        {
            this.matchItems = value;
        }
    }

    public Tutorial TutorialPanels
    {
        get
        {
            return this.tutorialPanels;
        }
    }

    public bool EnableClipping
    {
        get
        {
            return this.enableClipping;
        }
        set
        {
            this.enableClipping = value;
        }
    }

    public AnimationClip HandDirection
    {
        get
        {
            return this.handDirection;
        }
    }

    public AnimationClip TutorialHand
    {
        get
        {
            return this.tutorialHand;
        }
    }

    public bool Activated { get; private set; }
    #endregion

    /// <summary>
    /// Resolves the play at tutorialSequence. scriptedLevel is assigned in Activate, so this is
    /// only usable after activation.
    /// </summary>
    public ScriptedPlay PlayInfo
    {
        get
        {
            return this.scriptedLevel.GetPlayInfo(this.tutorialSequence);
        }
    }

    /// <summary>
    /// Starts the tutorial for the current level, or returns at once when the settings turn
    /// tutorials off.
    /// </summary>
    public void Activate()
    {
        if (!Singleton<Settings>.Instance.LaunchTutorials())
        {
            return;
        }

        UserData user = this.globalController.UserManager.CurrentUser;
        int level = this.globalController.CurrentLevel;
        int totalPoints = user.GetLevelData(level).Score;

        // Unless the ShowTutorial preference is set, a player who already beat the level skips the
        // tutorial. For example, a stored score of 1200 against a main mission amount of 1000
        // returns here.
        if (!PlayerPreferenceExtension.GetBool(PlayerPreference.ShowTutorial, false))
        {
            // if the tutorial panel was not yet launched (fresh install) and if tutorial should not be shown, then return
            if (!Singleton<Settings>.Instance.LaunchTutorials())
            {
                return;
            }

            foreach (Mission mission in GamePlay.CurrentLevelData.MainMissions)
            {
                if (totalPoints > MissionManager.GetPlayerMission(mission.Type).Amount)
                {
                    return;
                }
            }
        }

        // Must run first because the steps below use the cached gameplay, grid and panel
        // references.
        Initialize();

        this.gameplay.PreviewMoveEffectEnabled = false;
        this.ingameObjectivePanel.SetLockedInterface(true, true);
        this.ingameObjectivePanel.LockedInterfaceLock = true;
        this.pausePanel.Fade = false;

        // Example: a cell width of 100 at a world scale of 0.002 gives 0.2. An offset of (1, -0.5)
        // then moves an element 0.2 right and 0.1 down.
        this.offsetComponent = Cell.Width * this.grid.WorldScale;

        this.scriptedLevel = this.globalController.ScriptedLevel;

        Activated = true;

        SetActiveHand(false);

        // Hints stay off for the whole tutorial; LaunchDeactivate turns them back on.
        this.gameplay.HintSubsystem.Disable();

        // The first play picks the mode. The panel path moves tutorialSequence from -1 to 0 here,
        // while the dialogue path leaves that increment to LaunchChangeDialogue.
        if (this.scriptedLevel.Plays[0].TriggerPanel)
        {
            this.tutorialSequence++;
            StartCoroutine(LaunchInGameTutorialPanel());
        }
        else
        {
            // The move events drive the interactive steps; LaunchDeactivate removes these handlers
            // again.
            this.gameplay.onMoveFinishedHandler += this.OnMoveFinished;
            this.gameplay.onMoveStartedHandler += this.OnMoveStarted;
            StartCoroutine(LaunchInGameTutorial());
        }

        // The time-limit timer is paused during the tutorial, and LaunchDeactivate restarts it.
        if (GamePlay.CurrentLevelData.Mode == GameMode.TimeLimit)
        {
            this.gameplay.MovesBar.StopTimer();
        }
    }

    /// <summary>
    /// Replaces the character and balloon local positions with the current play's web offsets. A
    /// zero vector in either leaves that position unchanged.
    /// </summary>
    private void AdjustWebPosition()
    {
        Vector2 currentSetting = this.PlayInfo.WebAnimalOffset;
        if (currentSetting != Vector2.zero)
        {
            this.animalTexture.transform.SetLocalPosition(currentSetting.x, currentSetting.y, this.animalTexture.transform.localPosition.z);
        }

        currentSetting = this.PlayInfo.WebBalloonOffset;
        if (currentSetting != Vector2.zero)
        {
            this.balloonTransform.SetLocalPosition(currentSetting.x, currentSetting.y, this.balloonTransform.localPosition.z);
        }
    }

    /// <summary>
    /// Caches the singletons once; the Initialized guard makes the repeat call from Activate
    /// harmless.
    /// </summary>
    protected override void Initialize()
    {
        if (this.Initialized)
        {
            return;
        }

        base.Initialize();

        this.gameplay = Singleton<GamePlay>.Instance;
        this.globalController = Singleton<GlobalController>.Instance;
        this.grid = Singleton<Grid>.Instance;

        MainSceneController controller = Singleton<MainSceneController>.Instance;
        this.ingameObjectivePanel = controller.IngameObjectivePanel;
        this.ingameBottomPanel = controller.BottomPanel;
    }

    /// <summary>
    /// Turns off the modal collider that WaitForPlayerInput switches on.
    /// </summary>
    protected override void OnBeforeHide()
    {
        base.OnBeforeHide();
        this.SetModalColliderEnabled(false);
    }

    /// <summary>
    /// Any tap outside the panel ends a pending WaitForPlayerInput wait.
    /// </summary>
    public override void OnClickedOutsidePanel()
    {
        this.waitingInput = false;
    }

    /// <summary>
    /// Advances once a move completes, unless OnMoveStarted already advanced for a play with
    /// ProcessAfterMatch off.
    /// </summary>
    private void OnMoveFinished()
    {
        if (this.processAfterMatch)
        {
            this.ChangeDialogue();
        }
    }

    /// <summary>
    /// Hides the hand and grays every item and resident as soon as the player moves. It then reads
    /// the play at tutorialSequence + 1 to decide whether the next step starts now or after the
    /// move finishes.
    /// </summary>
    private void OnMoveStarted()
    {
        SetActiveHand(false);
        foreach (Cell cell in this.grid.CellList)
        {
            if (cell != null)
            {
                if (cell.Item != null)
                {
                    cell.Item.SetColor(Color.gray, Color.gray);
                }
                if (cell.CellResident != null)
                {
                    cell.CellResident.SetColor(Color.gray);
                }
            }
        }

        // After the last play there is nothing to look ahead to, so processAfterMatch keeps its
        // previous value.
        if (this.tutorialSequence + 1 >= this.scriptedLevel.Plays.Length)
        {
            return;
        }

        ScriptedPlay playOnMove = this.scriptedLevel.Plays[this.tutorialSequence + 1];

        this.processAfterMatch = playOnMove.ProcessAfterMatch;
        if (!this.processAfterMatch)
        {
            this.ChangeDialogue();
        }
    }

    /// <summary>
    /// Sets NGUI draw depths, where higher depth draws on top. Visible items, or every item when
    /// reset is true, get 14/14/17 with mud at 15; hidden items drop to 4/5/7 with mud at 1.
    /// </summary>
    private void ApplyItemDepth(bool reset = false)
    {
        foreach (Cell cell in Singleton<Grid>.Instance.CellList)
        {
            if (cell.Item != null)
            {
                if (cell.Item.Visible || reset)
                {
                    cell.Item.MainSprite.BackgroundBorder.depth = 14;
                    cell.Item.MainSprite.Background.depth = 14;
                    cell.Item.MainSprite.Sprite.depth = 17;

                    // The cell at grid position (3, 3) keeps its mud depth here unless reset is
                    // true.
                    if (cell.CellResident != null && cell.GridPosition != new Vector2(3, 3))
                    {
                        cell.CellResident.GetComponent<Mud>().Sprite.depth = 15;
                    }

                    if (cell.CellResident != null && reset)
                    {
                        cell.CellResident.GetComponent<Mud>().Sprite.depth = 15;
                    }
                }
                else
                {
                    cell.Item.MainSprite.BackgroundBorder.depth = 4;
                    cell.Item.MainSprite.Background.depth = 5;
                    cell.Item.MainSprite.Sprite.depth = 7;
                    if (cell.CellResident != null)
                    {
                        cell.CellResident.GetComponent<Mud>().Sprite.depth = 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Caches the hand's sprite animator and applies the fixed balloon text color before any step
    /// runs.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        this.animator = hand.GetComponent<UISpriteAnimator>();
        this.matchItems = new List<Item>();

        this.Activated = false;
        this.textColor = new Color(0.4862745f, 0.07450981f, 0.18431373f);
        this.hiddenPosition = new Vector3(-9000, 0, 0);
        this.ChangeTextColor(this.textColor);
    }

    /// <summary>
    /// Advances to the next play and stages it, or schedules deactivation once past the last play.
    /// Staging swaps the character texture, places the balloon, character and arrow, sets the text
    /// and highlights, and reveals cells. The step then either waits for the player's move or runs
    /// a timed sequence and chains to the next step.
    /// </summary>
    private IEnumerator LaunchChangeDialogue()
    {
        // Input stays blocked until the step is fully shown.
        InputFlags.BlockedInput = true;

        this.tutorialSequence++;
        if (this.tutorialSequence >= this.scriptedLevel.Plays.Length)
        {
            StartCoroutine(this.DelayDeactivate());
            yield break;
        }

        // Both popups are hidden first so the next step shows them afresh after the 0.25 second
        // pause.
        if (this.balloon.IsShowing && this.animalPopup.IsShowing)
        {
            this.balloon.Hide();
            this.animalPopup.Hide();
        }

        // The widget is resized to the loaded texture's pixel size, so each character appears at
        // its own dimensions.
        this.animalTexture.mainTexture = (Texture2D) Resources.Load("Tutorial Animals/" + this.PlayInfo.TextureName);
        this.animalTexture.width = this.animalTexture.mainTexture.width;
        this.animalTexture.height = this.animalTexture.mainTexture.height;

        yield return new WaitForSeconds(0.25f);

        this.balloon.Show();
        this.animalPopup.Show();

        SoundManager soundManager = Singleton<SoundManager>.Instance;
        // Cycles through four dialogue sound variants; step 5, for example, plays variant 1.
        int index = this.tutorialSequence % 4;
        soundManager.Play(AudioType.TutorialDialogue, 1f, index);

        SetPosition(this.balloonTransform, this.PlayInfo.BalloonPopupPosition, this.PlayInfo.BalloonPopupPositionOffset);
        SetPosition(this.animalTexture.transform, this.PlayInfo.AnimalPosition, this.PlayInfo.AnimalPositionOffset);
        SetPosition(this.arrow.transform, this.PlayInfo.ArrowPosition, this.PlayInfo.ArrowPositionOffset);

        SetOrientation(this.balloonTransform, this.PlayInfo.BalloonPopupRotation);
        SetOrientation(this.balloonText.transform, this.PlayInfo.TextRotation);
        SetOrientation(this.animalTexture.transform, this.PlayInfo.TextureRotation);
        SetOrientation(this.arrow.transform, this.PlayInfo.ArrowRotation);
        SetBalloonTail();

        this.balloonText.text = this.PlayInfo.Text;

        HighlightAreas();
        // The step may not accept input until the items have been revealed.
        yield return StartCoroutine(this.DelayedToggleItems());

        // Interactive steps end here. Input opens after DelayAfterProcess, and the move events
        // bring the next step.
        if (this.PlayInfo.UserInteraction)
        {
            if (this.tutorialSequence < this.scriptedLevel.Plays.Length)
            {
                yield return new WaitForSeconds(this.PlayInfo.DelayAfterProcess);
                InputFlags.BlockedInput = false;
            }
        }
        else
        {
            // A tap can cut a timed step short by clearing waitingInput. The step then chains
            // straight into the next one.
            this.waitingInput = true;
            yield return StartCoroutine(this.NonInteractionSequence());

            if (this.tutorialSequence < this.scriptedLevel.Plays.Length)
            {
                if (this.waitingInput)
                {
                    yield return StartCoroutine(this.WaitForPlayerInput(this.PlayInfo.DelayAfterProcess));
                }
                InputFlags.BlockedInput = false;
            }

            this.ChangeDialogue();
        }
    }

    private void ChangeDialogue()
    {
        StartCoroutine(this.LaunchChangeDialogue());
    }

    /// <summary>
    /// Holds for one second before ToggleItems reveals the play's cells, but only when the play
    /// asks for it.
    /// </summary>
    private IEnumerator DelayedToggleItems()
    {
        if (this.PlayInfo.DelayIncomingItems)
        {
            yield return new WaitForSeconds(1f);
        }
        ToggleItems();
    }

    public void DeactivateInGameTutorialPanel()
    {
        StartCoroutine(this.DelayDeactivate());
    }

    /// <summary>
    /// Returns full white to whichever objective widgets or booster icon the play flags, so they
    /// stand out from the dimmed interface.
    /// </summary>
    private void HighlightAreas()
    {
        if (this.PlayInfo.HighlightMainObjective)
        {
            this.ingameObjectivePanel.PrimaryObjectiveWidget.SetColor(Color.white);
        }

        if (this.PlayInfo.HighlightBonusObjective)
        {
            this.ingameObjectivePanel.SecondaryObjectiveWidget.SetColor(Color.white);
        }

        if (this.PlayInfo.HighlightBoosterIcon)
        {
            this.ingameObjectivePanel.BoosterButton.GetComponent<UISprite>().color = Color.white;
        }

    }

    /// <summary>
    /// For a watched play, starts turning the matched items white. It then waits up to 1.5 seconds,
    /// or until a tap, at half game time scale before restoring normal speed.
    /// </summary>
    private IEnumerator NonInteractionSequence()
    {
        if (this.PlayInfo.WatchPlay)
        {
            // ProcessSpecial is started without waiting for it, so it runs alongside the wait
            // below.
            TimeKeeper.GameTimeScale = 0f;

            if (this.matchItems.Count != 0 && this.PlayInfo.VisibleMatchedItems)
            {
                StartCoroutine(this.ProcessSpecial(this.matchItems));
            }

            TimeKeeper.GameTimeScale = 0.5f;
            yield return StartCoroutine(this.WaitForPlayerInput(1.5f));
            TimeKeeper.GameTimeScale = 1f;
        }
    }

    private void ChangeTextColor(Color color)
    {
        this.balloonText.color = color;
    }

    /// <summary>
    /// Gives the player up to one second, which a tap can shorten, before tearing the tutorial
    /// down. If waitingInput is already false, the wait ends in the same frame.
    /// </summary>
    private IEnumerator DelayDeactivate()
    {
        yield return StartCoroutine(this.WaitForPlayerInput(1f));
        this.Deactivate();
    }

    /// <summary>
    /// Undoes what Activate and the steps set up, in this order: tap area, sequence reset to -1 (so
    /// a later activation starts at the first play), hints, depths, popups, grid locks, move
    /// handlers and input. Only after fading back to full brightness does it restore clipping, the
    /// pause fade, the objective interface and the timer.
    /// </summary>
    private IEnumerator LaunchDeactivate()
    {
        this.userTappingArea.enabled = false;

        this.tutorialSequence = -1;
        this.gameplay.HintSubsystem.Enable();
        this.ApplyItemDepth(true);

        if (this.animalPopup.gameObject.activeInHierarchy)
        {
            this.animalPopup.Hide();
            this.balloon.Hide();
        }

        this.UnlockGrid();

        this.gameplay.onMoveFinishedHandler -= this.OnMoveFinished;
        this.gameplay.onMoveStartedHandler -= this.OnMoveStarted;

        InputFlags.BlockedInput = false;

        // Fade screen
        yield return StartCoroutine(this.FadeScreen(0.5f, 1f));

        this.enableClipping = false;
        this.grid.SetVisibleClipping(true);

        this.Activated = false;
        this.pausePanel.Fade = true;

        // The locked interface stays locked once the level is complete.
        if (!this.gameplay.IsLevelComplete())
        {
            this.ingameObjectivePanel.LockedInterfaceLock = false;
            this.ingameObjectivePanel.SetLockedInterface(false, true);
        }

        this.ingameObjectivePanel.Modal = true;
        this.ingameObjectivePanel.SetCollider(false);

        if (GamePlay.CurrentLevelData.Mode == GameMode.TimeLimit)
        {
            this.gameplay.MovesBar.StartTimer();
        }
    }

    /// <summary>
    /// Turns the move preview back on at once; the rest of the teardown runs as a coroutine.
    /// </summary>
    public void Deactivate()
    {
        this.gameplay.PreviewMoveEffectEnabled = true;
        StartCoroutine(this.LaunchDeactivate());
    }

    /// <summary>
    /// Tints the background, every item and resident, and both in-game panels with a gray that
    /// moves from start to end. The lerp factor grows at twice the frame time, so this takes about
    /// half a second.
    /// </summary>
    private IEnumerator FadeScreen(float start, float end)
    {
        float deltaTime = 0f;
        Color color = new Color(1f, 1f, 1f, 1f);

        // Fade screen
        do
        {
            // Example: at 60 frames per second the factor rises by about 0.033 per frame and
            // reaches 1 after about 15 frames. Mathf.Lerp clamps it, so the last frame lands
            // exactly on end.
            deltaTime += Time.deltaTime * 2f;

            // Lerp color
            float colorComponent = Mathf.Lerp(start, end, deltaTime);
            color.r = color.g = color.b = colorComponent;

            this.levelBackground.color = color;

            foreach (Cell cell in this.grid.CellList)
            {
                if (cell != null)
                {
                    if (cell.Item != null)
                    {
                        Color background = color;
                        // Item backgrounds keep their default alpha, so only their brightness
                        // changes.
                        background.a = cell.Item.DefaultBackgroundColor.a;
                        cell.Item.SetColor(color, background);
                    }
                    if (cell.CellResident != null)
                    {
                        cell.CellResident.SetColor(color);
                    }
                }
            }

            this.ingameObjectivePanel.SetColor(color);
            if (this.ingameBottomPanel != null)
            {
                this.ingameBottomPanel.SetColor(color);
            }

            yield return null;
        }
        while (deltaTime < 1f);
    }

    /// <summary>
    /// Opens a tutorial info panel mid-level after a delay, using the same preference and score
    /// checks as Activate. It jumps straight to play index 1 and dims the screen before showing the
    /// panel.
    /// </summary>
    public IEnumerator LaunchPanelInGame(float delay = 1f)
    {
        if (!Singleton<Settings>.Instance.LaunchTutorials())
        {
            yield break;
        }

        UserData user = this.globalController.UserManager.CurrentUser;
        int level = this.globalController.CurrentLevel;
        int totalPoints = user.GetLevelData(level).Score;

        if (!PlayerPreferenceExtension.GetBool(PlayerPreference.ShowTutorial, false))
        {
            foreach (Mission mission in GamePlay.CurrentLevelData.MainMissions)
            {
                if (totalPoints > MissionManager.GetPlayerMission(mission.Type).Amount)
                {
                    yield break;
                }
            }
        }

        // Pause for a while to let features finish entering/leaving animation
        yield return new WaitForSeconds(delay);

        InputFlags.BlockedInput = true;
        // Every item is made visible and unlocked first, so the depth pass that follows lifts all
        // of them.
        this.UnlockGrid();
        this.ApplyItemDepth(false);

        this.tutorialSequence = 1;
        this.ingameObjectivePanel.SetLockedInterface(true, true);
        this.ingameObjectivePanel.LockedInterfaceLock = true;

        yield return StartCoroutine(this.FadeScreen(1f, 0.5f));

        this.TriggerPanel();

        InputFlags.BlockedInput = false;
    }

    /// <summary>
    /// Panel-mode start: dims the board and shows the first play's panel. This coroutine leaves
    /// input blocked.
    /// </summary>
    private IEnumerator LaunchInGameTutorialPanel()
    {
        this.grid.SetVisibleClipping(true);
        InputFlags.BlockedInput = true;
        this.ApplyItemDepth();

        yield return StartCoroutine(this.FadeScreen(1f, 0.5f));

        this.TriggerPanel();
    }

    /// <summary>
    /// Dialogue-mode start: turns clipping on, runs the panel's ShowCoroutine, dims the board, then
    /// starts the first step.
    /// </summary>
    private IEnumerator LaunchInGameTutorial()
    {
        InputFlags.BlockedInput = true;

        this.enableClipping = true;
        this.grid.SetVisibleClipping(true);

        yield return StartCoroutine(this.ShowCoroutine());

        yield return StartCoroutine(this.FadeScreen(1f, 0.5f));

        InputFlags.BlockedInput = false;

        this.ChangeDialogue();
    }

    /// <summary>
    /// Handles the panel button. A chained play moves on to the next play's panel; otherwise the
    /// panel closes and the tutorial ends through DelayDeactivate.
    /// </summary>
    public void ProcessTutorialPanelButtonAction()
    {
        if (this.PlayInfo.PanelChain)
        {
            this.tutorialSequence++;
            this.TriggerPanel();
        }
        else
        {
            this.tutorialPanel.Hide();
            this.DeactivateInGameTutorialPanel();
        }
    }

    /// <summary>
    /// Turns each item white in turn, waiting time through PanelWaitForSeconds after each one.
    /// </summary>
    public IEnumerator ProcessSpecial(List<Item> matchItems, float time = 0)
    {
        foreach (Item item in matchItems)
        {
            item.SetColor(Color.white);
            yield return StartCoroutine(this.PanelWaitForSeconds(time));
        }
    }


    /// <summary>
    /// Puts the character and balloon back at their local origin, keeping z.
    /// </summary>
    private void ResetWebPosition()
    {
        TransformExtension.SetLocalPosition(this.animalTexture.transform, 0f, 0f, this.animalTexture.transform.localPosition.z);
        TransformExtension.SetLocalPosition(this.balloonTransform, 0f, 0f, this.balloonTransform.localPosition.z);
    }

    private void SetOrientation(Transform element, Vector3 orientation)
    {
        element.localEulerAngles = new Vector3(orientation.x, orientation.y, orientation.z);
    }

    /// <summary>
    /// Places an element at the play's grid cell plus an offset counted in cells, keeping its own
    /// z. A position with no cell parks it at hiddenPosition.
    /// </summary>
    private void SetPosition(Transform element, Vector2 position, Vector2 offset)
    {
        Cell cell = this.grid.GetCell(position);
        if (cell != null)
        {
            element.position = new Vector3(cell.transform.position.x + offset.x * this.offsetComponent,
                cell.transform.position.y + offset.y * this.offsetComponent, element.position.z);
        }
        else
        {
            element.position = this.hiddenPosition;
        }
    }

    /// <summary>
    /// Shows exactly one of the two balloon tails, as the play chooses.
    /// </summary>
    private void SetBalloonTail()
    {
        if (this.PlayInfo.BalloonTailUp)
        {
            this.balloonTailDown.SetActive(false);
            this.balloonTailUp.SetActive(true);
        }
        else
        {
            this.balloonTailDown.SetActive(true);
            this.balloonTailUp.SetActive(false);
        }
    }

    /// <summary>
    /// Grays and locks every item, then restores color on the play's Visible cells and shows the
    /// hand for interactive plays. After that it unlocks only the play's Unlocked cells. Locking
    /// everything first keeps the rest of the board unplayable, and Visible cells stay locked
    /// unless they are also listed as Unlocked.
    /// </summary>
    private void ToggleItems()
    {
        if (this.scriptedLevel != null)
        {
            foreach (Cell cell in this.grid.CellList)
            {
                if (cell == null)
                {
                    continue;
                }

                if (cell.Item != null)
                {
                    cell.Item.Visible = false;
                    cell.Item.SetColor(Color.gray, Color.gray);
                    cell.Item.LockedByTutorial = true;
                }

                if (cell.CellResident != null)
                {
                    cell.CellResident.SetColor(Color.gray);
                }
            }

            // Without a play, the board stays fully grayed and locked.
            if (this.PlayInfo == null)
            {
                return;
            }

            Cell visibleCell;
            for (int i = 0; i < this.PlayInfo.Visible.Length; i++)
            {
                visibleCell = this.grid.GetCell(this.PlayInfo.Visible[i]);
                if (visibleCell != null)
                {
                    if (visibleCell.Item != null)
                    {
                        visibleCell.Item.Visible = true;
                        visibleCell.Item.SetColor(Color.white, visibleCell.Item.DefaultBackgroundColor);
                    }
                    if (visibleCell.CellResident != null)
                    {
                        visibleCell.CellResident.SetColor(Color.white);
                    }
                }
            }

            if (this.PlayInfo.UserInteraction)
            {
                SetActiveHand(true);
            }

            Cell unlockCell;
            for (int i = 0; i < this.PlayInfo.Unlocked.Length; i++)
            {
                unlockCell = this.grid.GetCell(this.PlayInfo.Unlocked[i]);
                if (unlockCell && unlockCell.Item != null)
                {
                    unlockCell.Item.LockedByTutorial = false;
                }
            }
        }
    }

    /// <summary>
    /// Toggles the arrow together with the hand. The early return, based on the hand's state,
    /// avoids restarting the hand animation when nothing changes.
    /// </summary>
    private void SetActiveHand(bool active)
    {
        if (this.hand.activeSelf == active)
        {
            return;
        }
        this.arrow.SetActive(active);
        this.hand.SetActive(active);
        if (active)
        {
            this.animator.Play(AnimationType.HandDirection, UIBasicSprite.Flip.Nothing);
        }
    }
    /// <summary>
    /// Shows either the chain button or the plain label, never both.
    /// </summary>
    private void SetPanelButton(bool hasNextTutorial)
    {
        this.tutorialPanels.TutorialButtonChain.SetActive(hasNextTutorial);
        this.tutorialPanels.TutorialButtonLabel.gameObject.SetActive(!hasNextTutorial);
    }

    /// <summary>
    /// Makes the objective panel non-modal, then opens the current play's content. Regular plays
    /// get the chain button or label, the highlights and the typed panel; mechanic tutorials use
    /// the info view instead.
    /// </summary>
    private void TriggerPanel()
    {
        Singleton<MainSceneController>.Instance.IngameObjectivePanel.Modal = false;
        if (!this.PlayInfo.MechanicTutorial)
        {
            if(this.scriptedLevel.Plays[tutorialSequence].PanelChain)
            {
                SetPanelButton(true);
            }
            else
            {
                SetPanelButton(false);
            }
            HighlightAreas();
            this.tutorialPanels.ShowTutorialPanel(this.PlayInfo.PanelType);
            this.tutorialPanel.Show();
        }
        else
        {
            this.tutorialPanels.ShowTutorialInfo();
        }
    }

    /// <summary>
    /// With the default false, every item is shown and free to play; true hides and locks them all.
    /// </summary>
    private void UnlockGrid(bool state = false)
    {
        foreach (Cell cell in this.grid.CellList)
        {
            if (cell == null || cell.Item == null)
            {
                continue;
            }

            cell.Item.Visible = !state;
            cell.Item.LockedByTutorial = state;
        }
    }

    /// <summary>
    /// Enables the modal collider for the wait. It returns when the delay has passed on the panel's
    /// time layer or when a tap clears waitingInput.
    /// </summary>
    private IEnumerator WaitForPlayerInput(float delay)
    {
        this.SetModalColliderEnabled(true);

        float startTime = this.TimeLayer.GetTime();
        while (this.waitingInput && this.TimeLayer.GetTime() - startTime < delay)
        {
            yield return null;
        }

        this.SetModalColliderEnabled(false);
    }
}
