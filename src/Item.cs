/*
 * Represents one piece on the grid, handing most gameplay questions (draggability, locking, score,
 * matching, collateral, visibility) to whichever ItemBehaviour component matches its current
 * ItemType. Initialize must run first. It builds the static ContentTypeData table on first use,
 * binds the home and current cells, collects the behaviour components, and then sets Type, which
 * activates one behaviour. During a drag, UpdateCurrentCell runs a per-frame coroutine that moves
 * the whole row or column after the pointer, keeps CurrentCell apart from HomeCell, and previews
 * matches. OnDragDropRelease then commits or reverts the move depending on whether any match
 * exists, and slides the chain into place. Visual changes are applied to three sprite copies: the
 * main sprite, an outside duplicate and an over-clip duplicate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;


[SelectionBase]
public class Item : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Backing field for Type. Assign through the property, because only the setter switches
    /// behaviour and resets sprite scale.
    /// </summary>
    private ItemType type;
    /// <summary>
    /// Awake reads its ParticleSystem duration into effectDuration, and DeactivateMatchParticle
    /// later disables it and moves it back under this item.
    /// </summary>
    [SerializeField] private GameObject matchFX;
    [SerializeField] private GameObject secondaryFX;
    [SerializeField] RandomParticleColor secondaryRandomParticleColor;
    [SerializeField] RandomParticleColor[] particleScripts;


    /// <summary>
    /// Set once in Awake from matchFX. DoMatchEffectCoroutine declares a local of the same name
    /// that hides it.
    /// </summary>
    private float effectDuration;
    private ContentType contentType;
    private bool lockedByTutorial;
    private bool visible;

    /// <summary>
    /// Remains null until Initialize sets Type, so every property or method that forwards to it
    /// fails if used before then.
    /// </summary>
    private ItemBehaviour currentBehaviour;
    /// <summary>
    /// One entry per ItemBehaviour component on this GameObject, keyed by the component's ItemType.
    /// Dictionary.Add throws if two components report the same type.
    /// </summary>
    private Dictionary<ItemType, ItemBehaviour> behaviours;
    /// <summary>
    /// Shared by all items and filled lazily from MainSceneController by whichever comes first: an
    /// Initialize call or a GetContentTypeData call.
    /// </summary>
    private static Dictionary<ContentType, ContentTypeData> contentTypeData;

    /// <summary>
    /// homeCell is the cell the item belongs to; currentCell is the cell it is over. They differ
    /// while a drag is moving the chain.
    /// </summary>
    private Cell homeCell;
    private Cell currentCell;
    private Grid grid;
    private GamePlay gameplay;
    [SerializeField] private UISprite resident = null;
    [SerializeField] private UISprite residentBG = null;
    [SerializeField] private ItemDuplicate mainSprite;
    [SerializeField] private ItemDuplicate duplicate;
    [SerializeField] private ItemDuplicate overClipDuplicate;
    [SerializeField] private GameObject clipping;
    [SerializeField] private UIPanel overClippingPanel;

    /// <summary>
    /// Items currently playing the preview animation. Preview rebuilds it and StopPreview clears
    /// it; it is allocated in Initialize.
    /// </summary>
    private List<Item> previewItems;
    /// <summary>
    /// Kept so that a new drag or a release can stop the running drag-following coroutine before
    /// anything else happens.
    /// </summary>
    private IEnumerator updateCurrentCellEnumerator;
    /// <summary>
    /// Kept so that a second DoMatchEffect call stops the running effect and restarts it, rather
    /// than running two at once.
    /// </summary>
    private IEnumerator matchEffectEnumerator;

    /// <summary>
    /// Set at the end of Initialize. The ContentType setter checks it, so the assignment in Awake
    /// does not stop animations on sprite copies that are not yet initialized.
    /// </summary>
    private bool initialized;
    #endregion

    // Access variables
    #region Access

    /// <summary>
    /// The type of the item.
    /// </summary>
    public ItemType Type
    {
        get
        {
            return type;
        }
        set
        {
            // Only change if the type has actually altered.
            if (value != type)
            {
                // Renames the GameObject after the new type, so the type is visible on the object
                // itself.
                gameObject.name = value.ToString();
                type = value;

                // Sprite scale goes back to 1 before the behaviour switch, so the new behaviour
                // never inherits a scale left over by the old one.
                SetSpriteScale(1f);
                SetCurrentBehaviour(value);
            }
        }
    }

    public ContentType ContentType
    {
        get
        {
            return contentType;
        }
        set
        {
            if (initialized && !LockAnimation)
            {
                // Stops the animation on all three sprite copies, unless a caller has set
                // LockAnimation to keep it running.
                StopAnimation();
            }
            MainSprite.Sprite.transform.localScale = Vector3.one;
            // Stores a fresh copy made with the copy constructor instead of the caller's object,
            // so later changes to the passed instance do not reach this item. Null stays null.
            contentType = value != null ? new ContentType(value) : null;
        }
    }

    public Color DefaultBackgroundColor
    {
        get
        {
            // This and the other forwarding properties read the active behaviour, so they need
            // Initialize to have set Type first.
            return currentBehaviour.DefaultBackgroundColor;
        }
    }

    public bool LockAnimation { get; set; }

    public bool Draggable
    {
        get
        {
            return currentBehaviour.Draggable;
        }
    }

    public virtual bool Locked
    {
        get
        {
            return currentBehaviour.Locked;
        }
    }

    public bool LockedByTutorial
    {
        get
        {
            return lockedByTutorial;
        }
        set
        {
            lockedByTutorial = value;
        }
    }

    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }

    // The cell the item belongs to.
    public Cell HomeCell
    {
        get
        {
            return homeCell;
        }
        set
        {
            // The cell is made to point back at this item. Passing null fails here, because the
            // back-reference is written through value.
            homeCell = value;
            value.Item = this;
        }
    }

    // The cell the item is currently over.
    public Cell CurrentCell
    {
        get
        {
            return currentCell;
        }
        set
        {
            currentCell = value;
        }
    }

    /// <summary>
    /// Picked once in Awake, with each channel drawn uniformly from 0 to 1.
    /// </summary>
    public Color RandomColor { get; private set; }

    //When the item is matched/collected, this value is added to the score
    public int ScoreValue
    {
        get
        {
            return currentBehaviour.ScoreValue;
        }
    }

    #region Sprites

    public UISprite Resident
    {
        get
        {
            return resident;
        }
        set
        {
            resident = value;
        }
    }
    public UISprite ResidentBG
    {
        get
        {
            return residentBG;
        }
        set
        {
            residentBG = value;
        }
    }

    public ItemDuplicate MainSprite
    {
        get { return mainSprite; }
    }

    public ItemDuplicate Duplicate
    {
        get { return duplicate; }
    }

    public ItemDuplicate OverClipDuplicate
    {
        get
        {
            return overClipDuplicate;
        }
    }

    public GameObject Clipping
    {
        get
        {
            return clipping;
        }
    }

    public UIPanel OverClippingPanel
    {
        get
        {
            return overClippingPanel;
        }
    }
    #endregion

    public ReadOnlyCollection<Item> PreviewItems
    {
        get
        {
            // Returns a read-only wrapper over the live list: callers see later changes but cannot
            // add or remove items.
            return previewItems.AsReadOnly();
        }
    }

    public bool CountsForItemCreation
    {
        get
        {
            return currentBehaviour.CountsForItemCreation;
        }
    }

    public AnimationType CurrentAnimation
    {
        get
        {
            // Only the main sprite is read. The duplicates receive the same Play and StopAnimation
            // calls, so its state stands for all three.
            return mainSprite.CurrentAnimation;
        }
    }

    public bool OngoingMatchEffect { get; set; }
    #endregion

    /// <summary>
    /// Activates the current behaviour with the specified parameters.
    /// </summary>
    /// <param name="parameters">Parameters.</param>
    public void Activate(params string[] parameters)
    {
        currentBehaviour.Activate(parameters);
    }

    #region Unity Messages
    void Awake()
    {
        // Awake runs before Initialize, so initialized is still false here. The setter therefore
        // skips StopAnimation but still resets the main sprite's scale.
        ContentType = global::ContentType.None;
        LockAnimation = false;
        OngoingMatchEffect = false;
        RandomColor = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));
        // matchFX must carry a ParticleSystem; its duration sets how long DeactivateMatchParticle
        // waits.
        effectDuration = matchFX.GetComponent<ParticleSystem>().duration;
    }
    #endregion

    #region Behaviours
    /// <summary>
    /// Returns the behaviour of the specified type in a casted form.
    /// </summary>
    /// <returns>The behaviours.</returns>
    /// <param name="type">The type of behaviour to get.</param>
    /// <typeparam name="T">The type to cast to, e.g ItemNormal</typeparam>
    public T GetBehaviour<T>(ItemType type) where T : ItemBehaviour
    {
        // Throws KeyNotFoundException if no behaviour of that type is attached, and
        // InvalidCastException if the stored behaviour is not a T.
        return (T)behaviours[type];
    }
    #endregion

    #region Collateral & Item Effects
    public List<Cell> GetCollateralByMatch(MatchGroup group)
    {
        return currentBehaviour.GetCollateralByMatch(group);
    }
    #endregion

    #region Dictionary Shortcuts
    public static ContentTypeData GetContentTypeData(ContentType type)
    {
        // Builds the shared table lazily, so this static lookup works even before any item has
        // been initialized.
        if (contentTypeData == null)
        {
            InitializeSprites();
        }
        // An unknown type is logged, but the indexer still runs and then throws
        // KeyNotFoundException.
        if (!contentTypeData.ContainsKey(type))
        {
            Debug.LogError("ContentTypeData not found: " + type);
        }
        return contentTypeData[type];
    }
    #endregion

    #region Initialization
    public void Initialize(Cell cell, ItemType type)
    {
        if (contentTypeData == null)
        {
            // Initialize on first item.
            InitializeSprites();
        }

        // The assignment runs right to left: CurrentCell is set first, then HomeCell, whose setter
        // also makes cell.Item point to this item.
        HomeCell = CurrentCell = cell;

        gameplay = GamePlay.Instance;
        grid = Grid.Instance;
        // Allocated here, so PreviewItems, Preview and StopPreview all depend on Initialize having
        // run.
        previewItems = new List<Item>();

        // Behaviours must exist before Type is set, because the Type setter looks the new type up
        // in the behaviours table.
        InitializeBehaviours();

        Type = type;

        // Snap the home position to the cell
        SnapToHome();

        // The sprite copies are initialized only after the behaviour has been activated and the
        // item has been snapped to its cell.
        mainSprite.Initialize();
        Duplicate.Initialize();
        OverClipDuplicate.Initialize();

        iTween.Init(gameObject);

        initialized = true;
    }

    private void InitializeBehaviours()
    {
        behaviours = new Dictionary<ItemType, ItemBehaviour>();
        // Every attached behaviour is initialized with this item, whether or not it ever becomes
        // the active one.
        ItemBehaviour[] components = GetComponents<ItemBehaviour>();
        foreach (ItemBehaviour comp in components)
        {
            behaviours.Add(comp.ItemType, comp);
            comp.Initialize(this);
        }
    }

    private static void InitializeSprites()
    {
        // Each ContentTypeData is keyed by its Type and initialized once. A repeated Type makes
        // Add throw partway through.
        contentTypeData = new Dictionary<ContentType, ContentTypeData>();
        foreach (ContentTypeData type in MainSceneController.Instance.ContentTypeData)
        {
            contentTypeData.Add(type.Type, type);
            type.Initialize();
        }
    }
    #endregion

    #region Sprite Management
    public void OverrideContentType(ContentType overridingType)
    {
        // The override is stored on the active behaviour only, not on the item.
        currentBehaviour.ContentTypeOverride = overridingType;
    }

    public void RefreshSprite()
    {
        // Restores the main sprite's scale first, since match effects scale it with iTween, and
        // then lets the behaviour choose the sprite.
        MainSprite.Sprite.transform.localScale = Vector3.one;
        currentBehaviour.RefreshSprite();
    }

    public void SetBackgroundVisibility(bool state, bool withBorder = true)
    {
        MainSprite.Background.enabled = state;
        Duplicate.Background.enabled = state;
        OverClipDuplicate.Background.enabled = state;
        // With withBorder set to false, only the background fills change and the border renderers
        // keep their current state.
        if (withBorder)
        {
            MainSprite.BackgroundBorder.enabled = state;
            Duplicate.BackgroundBorder.enabled = state;
            OverClipDuplicate.BackgroundBorder.enabled = state;
        }
    }

    public void SetClippingVisible(bool visible)
    {
        // Always passes true as the second argument to the behaviour.
        currentBehaviour.SetClippingVisible(visible, true);
    }
    #endregion

    #region Behaviour Management
    /// <summary>
    /// Activate a new behaviour and synchronize state with the old behaviour.
    /// To deactivate, pass ItemType.None.
    /// </summary>
    public void SetCurrentBehaviour(ItemType newType, params string[] parameters)
    {
        // Deactivate old behaviour (if any).
        if (currentBehaviour != null)
        {
            // The old behaviour is deactivated even when the new type is None or unknown. In both
            // cases currentBehaviour keeps pointing at the behaviour that was just deactivated.
            currentBehaviour.Deactivate();
        }

        // Skip activating None.
        if (newType == ItemType.None)
        {
            return;
        }

        // Check type for unsupported behaviour.
        if (!behaviours.ContainsKey(newType))
        {
            // An unsupported type is logged and ignored. No behaviour is active afterwards, even
            // though currentBehaviour is not null.
            Debug.LogError("Tried to activate invalid behaviour: " + newType);
            return;
        }

        // Reset scale
        transform.SetLocalScale(1f, 1f, 1f);

        // Activate new behaviour.
        currentBehaviour = behaviours[newType];
        currentBehaviour.Activate(parameters);
    }

    /// <summary>
    /// Sets whether the item should be draggable or not
    /// </summary>
    /// <param name="enabled">If set to <c>true</c> enabled.</param>
    public void SetDraggingEnabled(bool enabled)
    {
        currentBehaviour.SetDraggingEnabled(enabled);
    }

    public void SetRespawnPosition(Cell cell)
    {
        currentBehaviour.SetRespawnPosition(cell);
    }

    public void SetSpriteVisibility(bool state)
    {
        MainSprite.Sprite.enabled = state;
        Duplicate.Sprite.enabled = state;
        OverClipDuplicate.Sprite.enabled = state;
    }
    #endregion

    #region Movement
    /// <summary>
    /// Slides the item back into its home position
    /// </summary>
    /// <returns>The home.</returns>
    public IEnumerator SlideHome()
    {
        // Despite its name, this is the item's own world position when the slide begins.
        Vector3 mousePosition = transform.position;
        Vector3 origin = HomeCell.transform.position;
        // World size of one cell. UpdateVisualPosition uses it to turn distances into whole cells.
        float cellWidth = grid.WorldScale * Cell.Width;

        // Cache the current movement orientation, in case it's changed while sliding home.
        Orientation orientation = InputFlags.MovementOrientation;

        // deltaTime is the lerp fraction. Each frame adds frame time divided by distance, so the
        // item moves about one world unit per second. For example, a distance of 0.5 finishes in
        // about half a second. A distance of zero sets the fraction to 1 and ends after one frame.
        float deltaTime = 0f;
        float distance = Vector3.Distance(mousePosition, origin);
        do
        {
            deltaTime += distance > 0f ? Time.deltaTime / distance : 1f;
            Vector3 position = Vector3.Lerp(mousePosition, origin, deltaTime);
            // Moves through UpdateVisualPosition instead of setting the position directly, so the
            // whole chain follows and CurrentCell and the duplicates stay current.
            UpdateVisualPosition(orientation, origin, position, cellWidth);
            yield return null;
        } while (deltaTime < 1f);
    }

    public void SnapToHome()
    {
        // Snap the home position to the cell
        Vector3 newPosition = HomeCell.transform.position;
        // Keeps the item's own depth; only x and y are taken from the cell.
        newPosition.z = transform.position.z;
        gameObject.transform.position = newPosition;
    }
    #endregion
    void Start()
    {
        // Copies the main sprite's current name to both duplicates, so all three show the same
        // image from the start.
        duplicate.SetSprite(MainSprite.Sprite.spriteName);
        overClipDuplicate.SetSprite(MainSprite.Sprite.spriteName);
    }

    public void DoMatchEffect(ContentType contentType)
    {
        // The flag is cleared only when the coroutine reaches its end. A run stopped below never
        // clears it, so it is set here again before the restart.
        OngoingMatchEffect = true;

        if (matchEffectEnumerator != null)
        {
            StopCoroutine(matchEffectEnumerator);
        }

        matchEffectEnumerator = DoMatchEffectCoroutine(contentType);
        StartCoroutine(matchEffectEnumerator);
    }

    private IEnumerator DoMatchEffectCoroutine(ContentType itemContentType)
    {
        // Looked up first. An unknown content type throws here, before any scaling starts.
        ContentTypeData data = GetContentTypeData(itemContentType);

        // Captured once for the first squash. The second squash step reads InputFlags again
        // instead.
        Orientation currentMovement = InputFlags.MovementOrientation;
        // Remembered so the final ScaleTo can return the sprite to exactly this scale.
        Vector3 startingScale = MainSprite.Sprite.transform.localScale;

        // Items made by generation are hidden at once and only shown again after their effect wait
        // below.
        if (CurrentCell.GeneratedItem)
        {
            SetVisible(false);
        }

        // ScaleBy multiplies the current scale. A horizontal move squashes x by 0.5 and stretches
        // y by 1.2; a vertical move swaps the two factors.
        Vector3 scaleAmount = currentMovement == Orientation.Horizontal ? new Vector3(0.5f, 1.2f) : new Vector3(1.2f, 0.5f);

        iTween.ScaleBy(MainSprite.Sprite.gameObject, iTween.Hash("amount", scaleAmount, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));
        // Waits only 0.1 s of the 0.2 s tween, so the next tween starts while this one is still
        // running.
        yield return new WaitForSeconds(.1f);

        // Stretch step, with the factors chosen by the orientation at this moment rather than at
        // the start.
        scaleAmount = InputFlags.MovementOrientation == Orientation.Horizontal ? new Vector3(2f, 1.5f) : new Vector3(1.5f, 2f);
        iTween.ScaleBy(MainSprite.Sprite.gameObject, iTween.Hash("amount", scaleAmount, "time", .1f, "easetype", iTween.EaseType.easeInOutExpo));
        yield return new WaitForSeconds(.01f);

        GameObject effectPrefab;

        // The effect depends on the cell's state. Generated and collateral items use their own
        // effect or none at all. A plain match falls back to the global default particle prefab.
        if (CurrentCell.GeneratedItem)
        {
            // Uses Unity's object truth test, so a missing or destroyed prefab becomes null and no
            // effect is emitted.
            effectPrefab = data.DefaultGenerationEffect ? data.DefaultGenerationEffect : null;
        }
        else if (CurrentCell.IsCollateral)
        {
            effectPrefab = data.DefaultCollateralEffect ? data.DefaultCollateralEffect : null;
        }
        else
        {
            effectPrefab = data.DefaultMatchEffect ? data.DefaultMatchEffect : GlobalController.Instance.DefaultMatchParticlePrefab;
        }
        
        if (effectPrefab != null)
        {
            // This local hides the field of the same name and holds the chosen prefab's own
            // duration.
            float effectDuration = effectPrefab.GetComponent<ParticleSystem>().duration;
            // The prefab only supplies the pool key and the duration. The instance actually shown
            // comes from EffectManager at this item's position.
            ParticleEffectType effectType = effectPrefab.GetComponent<PooledParticleSystem>().EffectType;
            
            Transform effect = EffectManager.Instance.EmitAt(effectType, transform.position);
            effect.localScale = Vector3.one;

            // Pooled instances are recolored on every emit with this content type's dark and light
            // colors. If the first child carries a color script, it is then set to the dark color
            // only, overriding the two-color setting it got in the loop.
            RandomParticleColor[] particleScripts = effect.GetComponentsInChildren<RandomParticleColor>();
            if (particleScripts.Length > 0)
            {
                foreach (RandomParticleColor particleScript in particleScripts)
                {
                    particleScript.SetColors(new Color32[] { data.DarkColor, data.LightColor });
                }
                if (effect.transform.childCount > 0)
                {
                    GameObject secondaryEffect = effect.transform.GetChild(0).gameObject;
                    if (secondaryEffect && secondaryEffect.GetComponent<RandomParticleColor>() != null)
                    {
                        secondaryEffect.GetComponent<RandomParticleColor>().SetColors(new Color32[] { data.DarkColor });
                    }
                }
            }

            // Generated items stay hidden while the effect plays, timed on the GameTime layer, and
            // are then shown again.
            if (CurrentCell.GeneratedItem)
            {
                SetVisible(false);
                yield return StartCoroutine(TimeKeeper.Instance.TimeLayerWaitForSeconds(effectDuration, TimeLayer.GameTime));
                SetVisible(true);
            }
        }

        // Scales the sprite back to the scale captured at the start over 0.1 s, and waits for it
        // to finish.
        iTween.ScaleTo(MainSprite.Sprite.gameObject, iTween.Hash("scale", startingScale, "time", .1f, "easetype", iTween.EaseType.easeInOutExpo));
        yield return new WaitForSeconds(.1f);

        // Matched and collateral items end hidden; generated items end visible.
        if (!CurrentCell.GeneratedItem)
        {
            SetVisible(false);
        }
        OngoingMatchEffect = false;
    }

    /// <summary>
    /// Waits just under the particle duration, then disables matchFX and moves it back under this
    /// item at the local origin.
    /// </summary>
    private IEnumerator DeactivateMatchParticle()
    {
        yield return new WaitForSeconds(effectDuration - .01f);
        matchFX.SetActive(false);
        matchFX.transform.parent = transform;
        matchFX.transform.localPosition = Vector3.zero;
    }

    #region Drag & Drop
    //! Method to handle any custom drag behaviour. Useful for non-moveable elements.
    public bool HandleCustomDrag()
    {
        return currentBehaviour.HandleCustomDrag();
    }

    /// <summary>
    /// Handles any required control and cell transfer when an item is dropped on a cell.
    /// </summary>
    /// <returns>The drag.</returns>
    public IEnumerator OnDragDropRelease()
    {
        // Stops the drag-following coroutine, so no later frame moves the chain after release.
        if (updateCurrentCellEnumerator != null)
        {
            StopCoroutine(updateCurrentCellEnumerator);
        }
        // Rewinds previewed items and grid animations before the real match check runs.
        StopPreview();
        grid.ResetAnimations();

        Orientation orientation = InputFlags.MovementOrientation;

        // Update cell arrangement.
        List<Cell> movedCells = HomeCell.GetNeighborChain(orientation, true);
        // The chain of cells along the drag axis from the home cell; their items moved together
        // during the drag.
        List<Item> movedItems = ListExtension.GetItems(movedCells);

        // Restore cell movement.
        foreach (Item i in movedItems)
        {
            // Writes each moved item into the cell it is over, so the match scan below sees the
            // dragged layout.
            i.CurrentCell.Item = i;
        }

        List<MatchGroup> validMatches = new List<MatchGroup>();

        // Check for matches
        foreach (Cell cell in grid.GetCellList())
        {
            // Each cell appends its matches to the shared list, which is passed by ref.
            cell.Matches(ref validMatches);
        }
        // Any match counts as a played move, and in move-limit mode it also uses up one remaining
        // move. A drag without a match costs nothing.
        if (validMatches.Count > 0)
        {
            GamePlay.MovesPlayed++;

            // Move-limit mode: Movecount management
            if (GamePlay.CurrentLevelData.Mode == GameMode.MoveLimit)
            {
                GamePlay.Instance.MovesRemaining--;
            }
        }

        foreach (Item i in movedItems)
        {
            // On a match, each moved item makes the cell it is over its new home. Otherwise
            // CurrentCell is set back to HomeCell, and setting HomeCell again restores cell.Item
            // to the original layout.
            i.HomeCell = validMatches.Count > 0 ? i.CurrentCell : (i.CurrentCell = i.HomeCell);
        }

        // The slide runs in both cases: into the new cells after a match, back to the old ones
        // otherwise. The cancel sound plays only after the slide ends.
        yield return StartCoroutine(SlideHome());
        if (validMatches.Count == 0)
        {
            SoundManager.Instance.Play(AudioType.MoveCancelled);
        }
    }
    #endregion

    //Method when a dynamic grid change event occurs (most likely to be nutmix)
    /// <summary>
    /// Determines what should happen to the Item Object when a dynamic change event occurs on the whole board
    /// Passes a disposable group object to the item's behaviour script
    /// </summary>
    public void OnBoardChanged(ref List<MatchGroup> disposableGroups)
    {
        // The list is passed by ref, so the behaviour may replace it as well as add groups.
        currentBehaviour.OnBoardChanged(ref disposableGroups);
    }

    //Method whent there are items that have been dropped and can be used as a disposable group
    public void OnBoardDroppedItems(ref List<MatchGroup> disposableGroups)
    {
        // Only the list reference reaches the coroutine, which runs later. Replacing the list
        // there does not reach the caller, but changes to its contents do.
        StartCoroutine(currentBehaviour.OnBoardDroppedItems(disposableGroups));
    }

    public void ProcessAnimationEvent(AnimationEvent animationEvent)
    {
        // Started on this item, so it stops if this GameObject is deactivated.
        StartCoroutine(currentBehaviour.ProcessAnimationEvent(animationEvent));
    }

    /// <summary>
    /// Processes the collateral animation and effect.
    /// </summary>
    public IEnumerator ProcessCollateral()
    {
        // Started on this component and awaited, so the caller resumes only when the behaviour's
        // coroutine ends.
        yield return StartCoroutine(currentBehaviour.ProcessCollateral());
    }

    public IEnumerator ProcessMatch()
    {
        yield return StartCoroutine(currentBehaviour.ProcessMatch());
    }

    public void PostProcessMatch()
    {
        currentBehaviour.PostProcessMatch();
    }

    // Animation Management
    #region Animation Management
    public void Play(AnimationType type)
    {
        mainSprite.Play(type);
        duplicate.Play(type);
        overClipDuplicate.Play(type);
    }

    public void SetColor(Color color)
    {
        MainSprite.Color = color;
        Duplicate.Color = color;
        OverClipDuplicate.Color = color;
    }

    public void SetColor(Color color, Color background)
    {
        SetColor(color);
        MainSprite.BackgroundColor = background;
        Duplicate.BackgroundColor = background;
        OverClipDuplicate.BackgroundColor = background;
    }

    public void StopAnimation(bool rewind = false)
    {
        // StopPreview uses rewind set to true to return previewed items to their first frame.
        MainSprite.StopAnimation(rewind);
        Duplicate.StopAnimation(rewind);
        OverClipDuplicate.StopAnimation(rewind);
    }
    #endregion

    public void MoveDuplicate()
    {
        // Check if an item has been moved outside.
        Vector2 distance = transform.position - CurrentCell.transform.position;
        // Direction of the item's offset from the cell it is over. None means it sits exactly on
        // the cell, so the duplicate is hidden.
        CardinalDirection direction = distance.GetDirection();

        // No movement at all?
        if (direction == CardinalDirection.None)
        {
            duplicate.gameObject.SetActive(false);
            return;
        }

        // Check neighbor exists.
        Cell neighbor = CurrentCell.GetNeighbor(direction);

        bool activate = false;
        if (neighbor != null)
        {
            // Check if the item is NOT in its home cell.
            int homeDistance = CurrentCell.CalculateDistance(neighbor);
            // The duplicate is shown only when the neighbor is more than one cell away or the
            // current cell is an edge in that direction, which is the case where the item slides
            // past the board's end.
            if (homeDistance > 1 || CurrentCell.IsEdge(direction))
            {
                // Snap the outside duplicate to its proper position.
                float cellWidth = grid.WorldScale * Cell.Width;
                // Places the duplicate over the neighbor, shifted by the same offset less one
                // cell. With a unit step offset, an item 0.3 cells past the edge shows its
                // duplicate 0.7 cells short of the neighbor.
                duplicate.transform.position = neighbor.transform.position.Add(distance - direction.GetOffset() * cellWidth);
                activate = true;
            }
        }

        duplicate.gameObject.SetActive(activate);
    }

    #region Sprite Updates
    /// <summary>
    /// Sets the sprite and also the sprite of the associated dummy.
    /// </summary>
    /// <param name="spriteName">Sprite name.</param>
    public void SetSprite(string spriteName, UIAtlas spriteAtlas = null)
    {
        // The atlas is swapped only when one is given and it differs; the sprite name is always
        // set on all three copies.
        if (spriteAtlas != null && MainSprite.Sprite.atlas != spriteAtlas)
        {
            MainSprite.Sprite.atlas = spriteAtlas;
        }

        MainSprite.Sprite.spriteName = spriteName;
        Duplicate.SetSprite(spriteName, spriteAtlas);
        OverClipDuplicate.SetSprite(spriteName, spriteAtlas);
    }

    public void SetWidgetDimensions(int width, int height)
    {
        // Each widget is resized only if present. For the over-clip duplicate, the parent's widget
        // is resized instead of its own.
        if (GetComponent<UIWidget>() != null)
        {
            GetComponent<UIWidget>().SetDimensions(width, height);
        }

        if (MainSprite != null)
        {
            MainSprite.GetComponent<UIWidget>().SetDimensions(width, height);
        }

        if (Duplicate != null)
        {
            Duplicate.GetComponent<UIWidget>().SetDimensions(width, height);
        }

        if (OverClipDuplicate != null)
        {
            OverClipDuplicate.transform.parent.GetComponent<UIWidget>().SetDimensions(width, height);
        }
    }

    public void SetSpriteScale(float scale)
    {
        MainSprite.SetSpriteScale(scale);
        Duplicate.SetSpriteScale(scale);
        OverClipDuplicate.SetSpriteScale(scale);
    }

    public void SetSpriteSize(int width, int height)
    {
        MainSprite.SetSpriteSize(width, height);
        Duplicate.SetSpriteSize(width, height);
        OverClipDuplicate.SetSpriteSize(width, height);
    }

    public void SetSpritePivot(UIWidget.Pivot pivot)
    {
        // Only the outside duplicate's pivots change; the main sprite and the over-clip copy keep
        // theirs.
        duplicate.SetSpritePivots(pivot);
    }
    #endregion
    /// <summary>
    /// Establish whether the item and its sprites are visible or not
    /// useful when creating an invisible item
    /// </summary>
    /// <param name="visible"></param>
    public void SetVisible(bool visible)
    {
        currentBehaviour.SetVisible(visible);
    }

    // Preview management
    private void StopPreview()
    {
        // Rewinds every previewed item, stops the preview particle effect and empties the list, so
        // the next Preview starts with no items.
        foreach (Item item in previewItems)
        {
            // Resume animation.
            item.StopAnimation(true);
        }

        EffectManager.Instance.StopPreviewEffect();
        previewItems.Clear();
    }

    #region Update Logic

    public void UpdateCurrentCell(Orientation orientation)
    {
        // Replaces any earlier drag coroutine, so only one ever moves the chain.
        if (updateCurrentCellEnumerator != null)
        {
            StopCoroutine(updateCurrentCellEnumerator);
        }
        updateCurrentCellEnumerator = UpdateCurrentCellCoroutine(orientation);
        StartCoroutine(updateCurrentCellEnumerator);
    }

    private IEnumerator UpdateCurrentCellCoroutine(Orientation orientation)
    {
        // The touch point when the drag starts becomes the origin. Each frame, the pointer's
        // offset from it drives the chain.
        float cellWidth = grid.WorldScale * Cell.Width;
        Vector3 origin = Camera.main.ScreenToWorldPoint(UICamera.lastTouchPosition);
        // Runs until OnDragDropRelease or another UpdateCurrentCell call stops it.
        while (true)
        {
            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(UICamera.lastTouchPosition);
            UpdateVisualPosition(orientation, origin, mousePosition, cellWidth);
            // Preview runs only when the item enters a new cell, compared against
            // gameplay.LastGridPosition. At that moment the detected swipe direction becomes the
            // official one.
            if (CurrentCell.GridPosition != gameplay.LastGridPosition)
            {
                InputFlags.OfficialSwipeDirection = InputFlags.DetectedSwipeDirection;
                gameplay.LastGridPosition = CurrentCell.GridPosition;
                Preview(orientation);
            }
            yield return null;
        }
    }

    private void UpdateVisualPosition(Orientation orientation, Vector3 origin, Vector3 mousePosition, float cellWidth)
    {
        // Worked example with a cell width of 1 and a drag of 2.6 along the axis: dragMovement is
        // 2.6, count is 3, and the item's CurrentCell is three neighbors from home. The remainder
        // is -0.4, so every chain item sits 0.4 cells short of its shifted cell.
        Vector3 distance = mousePosition - origin;
        int index = orientation.GetAxisIndex();

        // Convert distance to a number of cells.
        Vector2 dragMovement = distance / cellWidth;

        // Nullify cross-axis.
        dragMovement[1 - index] = 0f;
        // The cross-axis component was zeroed just above, so movement stays in one row or column.
        Vector2 count = dragMovement.RoundToInt();

        CardinalDirection direction = count.GetDirection();

        // Move current item's cell.
        int distanceOffset = (int)Math.Abs(count[index]);
        // Walks as many steps from home as the rounded count along the axis to find the cell under
        // the pointer.
        Cell current = HomeCell;
        for (int i = 0; i < distanceOffset; i++)
        {
            current = current.GetNeighbor(direction);
        }
        // Only the dragged item's CurrentCell is set here; the loop below sets the others.
        CurrentCell = current;

        // Update movement for all cells.
        Vector2 remainder = (dragMovement - count) * cellWidth;

        // Start moving it.
        Cell iterator = HomeCell;
        // Walks the chain from home in a fixed direction, so the loop depends on neighbors forming
        // a closed cycle back to the home cell.
        direction = orientation.GetDirection(true);
        do
        {
            // Each item is placed over its shifted cell plus the shared remainder, and its outside
            // duplicate is updated to match.
            iterator.Item.transform.position = current.transform.position.Add(remainder);
            iterator.Item.MoveDuplicate();

            iterator = iterator.GetNeighbor(direction);
            current = current.GetNeighbor(direction);

            // Records only the cell each item is over. cell.Item is not changed during the drag.
            iterator.Item.CurrentCell = current;
        } while (iterator != HomeCell);
    }

    private void Preview(Orientation orientation)
    {
        // Chain items are written into the cells they are over, so FindMatches evaluates the
        // dragged layout. They are restored at the end of this method.
        List<Cell> relevantCells = HomeCell.GetNeighborChain(orientation, true);
        List<Item> relevantItems = relevantCells.GetItems();
        foreach (Item i in relevantItems)
        {
            // Override item information with current view.
            i.CurrentCell.Item = i;
        }

        List<MatchGroup> groups;
        grid.FindMatches(out groups);
        List<Item> matchedItems = new List<Item>();

        // Check all item information for matches
        foreach (MatchGroup group in groups)
        {
            foreach (Cell cell in group.Matches)
            {
                // Each item is added once. Cells caught by a match's collateral, followed
                // recursively, are previewed as well.
                matchedItems.AddExclusive(cell.Item);               
                if (cell.Collateral.Count > 0)
                {
                    matchedItems.AddExclusiveRange(cell.GetRecursiveCollateral().GetItems());
                }
            }
        }

        // Remove items that shouldn't be here.
        for (int i = previewItems.Count - 1; i >= 0; i--)
        {
            // Walks backward so that RemoveAt does not skip entries. Items that are no longer
            // matched are rewound.
            Item pItem = previewItems[i];
            if (!matchedItems.Contains(pItem))
            {
                pItem.StopAnimation(true);
                previewItems.RemoveAt(i);
            }
        }

        // With the in-game tutorial active, it receives the matched set. Dragging a Multicolor
        // item also starts its special sequence on the GamePlay object.
        if (gameplay.IngameTutorial.Activated)
        {
            gameplay.IngameTutorial.MatchItems = matchedItems;
            if(type == ItemType.Multicolor)
            {
                gameplay.StartCoroutine(gameplay.IngameTutorial.ProcessSpecial(matchedItems, 0f));
            }
        }

        // Add the relevant items.
        foreach (Item aItem in matchedItems)
        {
            // Only newly matched items start the preview animation, so ones already previewing are
            // not restarted.
            if (!previewItems.Contains(aItem))
            {
                previewItems.Add(aItem);
                aItem.Play(AnimationType.ItemPreview);
            }
        }

        // Restore items.
        foreach (Item i in relevantItems)
        {
            // Restore item information to the home cells.
            i.HomeCell.Item = i;
        }
    }
    #endregion
    #region Card Production

    //Set the position
    public void SetPosition(Vector3 localPos)
    {
        gameObject.transform.localPosition = localPos;
    }

    public void SetRandomColorType()
    {
        // Setting the type first activates its behaviour. Then one color is picked at random from
        // those the current level allows.
        Type = ItemType.ColorItem;
        ContentType = new ContentType(
            MainContentType.Color,
            SubContentType.AllColors
                .GetWildcardValues(GamePlay.CurrentLevelData.Colors)
                .GetRandom()
                );
    }
    #endregion

    public void DropIn(Cell cell, float time = 0.15f)
    {
        // Runs the drop without waiting; use DropInCoroutine to wait for it.
        StartCoroutine(DropInCoroutine(cell, time));
    }

    public IEnumerator DropInCoroutine(Cell cell, float time = 0.15f)
    {
        Vector3 origin = transform.position;
        Vector3 movePosition = cell.transform.position;

        // Start and target both sit at depth -0.1, so only x and y animate.
        origin.z = movePosition.z = -0.1f;
        transform.position = origin;
        // Cell ownership is assigned at once; only the visual movement is animated.
        HomeCell = cell;
        CurrentCell = cell;
        CurrentCell.Item = this;
        Vector3 velocity = Vector3.zero;

        // During the active tutorial at normal time scale, the dropped item and its background are
        // tinted gray.
        if (gameplay.IngameTutorial.Activated && Time.timeScale == 1)
        {
            cell.Item.SetColor(Color.gray, Color.gray);
        }

        do
        {
            // time is SmoothDamp's smoothing time, not a fixed duration. The loop ends once the
            // item is within 0.001 units of the cell.
            transform.position = Vector3.SmoothDamp(transform.position, movePosition, ref velocity, time);
            yield return null;
        } while (Vector3.Distance(transform.position, movePosition) > 0.001f);
    }

    // Other Functionality
    public List<ContentType> GetPossibleContentTypes()
    {
        return currentBehaviour.GetPossibleContentTypes();
    }

    // ToString
    public override string ToString()
    {
        return string.Format("{0}, {1}, HomeCell={2}, CurrentCell={3}", Type, ContentType, HomeCell, CurrentCell);
    }


    void Update()
    {
        // Each frame marks the over-clip duplicate's sprite, border and background as changed, so
        // the UI rebuilds them every frame.
        if(OverClipDuplicate != null)
        {
            OverClipDuplicate.Sprite.MarkAsChanged();
            OverClipDuplicate.BackgroundBorder.MarkAsChanged();
            OverClipDuplicate.Background.MarkAsChanged();
        }
    }
}
