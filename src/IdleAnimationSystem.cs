/*
 * Periodically plays idle or scared animations on a random handful of board items of one
 * configured type. Enable fetches the GamePlay and Grid singletons, then starts a coroutine on
 * GamePlay. That coroutine waits a random interval, picks targets, animates them and restarts
 * itself. Disable stops the coroutine and the animations it started. Selection, playback and
 * Disable all share targetItems, so Disable stops exactly the items last picked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class IdleAnimationSystem {
    
    #region Private Backing Variables
    
    [Serializable]
    public class SubsystemSettings {
        
        [SerializeField] private ItemType itemType;
        /// <summary>
        /// Seconds between rounds; each delay is drawn uniformly between the two values.
        /// </summary>
        [SerializeField] private float minInterval, maxInterval;
        /// <summary>
        /// Item count per round, stored as floats; the drawn value is rounded, so min 1 and max 3
        /// drawing 2.4 gives 2 items.
        /// </summary>
        [SerializeField] private float minItems, maxItems;
        
        public ItemType ItemType { get { return itemType; } }
        public float MinInterval { get { return minInterval; } }
        public float MaxInterval { get { return maxInterval; } }
        public float MinItems { get { return minItems; } }
        public float MaxItems { get { return maxItems; } }
    }
    
    private GamePlay systemManager;
    private Grid gameMap;

    private IEnumerator idleEnumerator;

    [SerializeField] private SubsystemSettings settings;

    private readonly List<Item> targetItems = new List<Item>();
    
    #endregion

    #region Public Properties
    
    public bool IdlingEnabled { get; private set; }
    public SubsystemSettings Settings { 
        get { return settings; } 
        set { settings = value; }
    }
    
    #endregion
    
    #region Private Properties
    
    private bool Initialized { get; set; }
    
    #endregion
    
    #region Public Methods
    
    public void Enable() {
        Initialize();
        
        IdlingEnabled = true;
        PlayIdleAnimations();
    }
    
    public void Initialize() {
        // Runs once; later calls keep the singletons fetched the first time.
        if(Initialized) return;
        
        systemManager = Singleton<GamePlay>.Instance;
        gameMap = Singleton<Grid>.Instance;
        
        Initialized = true;
    }
    
    public void Disable() {
        // Before any Enable the enumerator is null, so systemManager, which is still unset then,
        // is not touched.
        if(idleEnumerator != null)
            systemManager.StopCoroutine(idleEnumerator);
        
        foreach(var item in targetItems) {
            item.StopAnimation(true);
        }
        
        targetItems.Clear();
        IdlingEnabled = false;
    }
    
    #endregion
    
    #region Private Methods
    
    private void PlayIdleAnimations() {
        if(!IdlingEnabled) return;
        
        // Stopping the old enumerator first keeps only one loop running, even when Enable is
        // called while idling is already on.
        if(idleEnumerator != null)
            systemManager.StopCoroutine(idleEnumerator);
        
        idleEnumerator = PlayIdleAnimationsCoroutine();
        systemManager.StartCoroutine(idleEnumerator);
    }
    
    private IEnumerator PlayIdleAnimationsCoroutine() {
        var delay = UnityEngine.Random.Range(Settings.MinInterval, Settings.MaxInterval);
        yield return new WaitForSeconds(delay);
        
        SelectTargets();

        foreach(var item in targetItems) {
            var selectedAnimation = AnimationType.Idle;

            // Items already playing an animation, items destroyed since selection and items the
            // hint subsystem is targeting are skipped.
            var valid = item != null && item.CurrentAnimation == AnimationType.None;
            valid &= !systemManager.HintSubsystem.IsTarget(item);
            
            if(valid) {
                if(item.Type == ItemType.ColorItem) {
                    
                    // A colour item with a Fang item within two cells plays Scared instead of
                    // Idle.
                    var neighbors = item.CurrentCell.GetNeighborRange (2);
                    foreach(var neighbor in neighbors) {
                        if(neighbor.Item.Type == ItemType.Fang) {
                            selectedAnimation = AnimationType.Scared;
                            break;
                        }
                    }
                }
                
                item.Play(selectedAnimation);
            }
        }
        
        // Restarts the loop with a fresh random delay; after Disable, the IdlingEnabled check in
        // PlayIdleAnimations ends it.
        PlayIdleAnimations();
    }
    
    private void SelectTargets() {
        var shuffler = new ShuffleBag<Item>();
        
        var validCells = gameMap.GetCellList(Settings.ItemType);
        foreach(var item in validCells.GetItems())
            shuffler.Add(item);
        
        targetItems.Clear();
        var targetCount = UnityEngine.Random.Range(Settings.MinItems, Settings.MaxItems);
        var roundedCount = Mathf.RoundToInt(targetCount);

        // Takes items from the shuffled pool until the rounded count is reached or shuffler.Count
        // reaches zero, so a board with fewer matching items uses only what it has.
        while(targetItems.Count < roundedCount) {
            if(shuffler.Count <= 0) break;
            targetItems.Add(shuffler.GetNext());
        }
    }
    
    public void SetIdling(bool enabled) {
        if(enabled) Enable();
        else Disable();
    }
    
    #endregion
}
