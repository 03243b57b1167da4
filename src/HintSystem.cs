/*
 * Animates hint items on the board in a repeating cycle while hinting is enabled. Enable fetches
 * the gameplay and grid singletons, then Hint starts HintCoroutine on the gameplay MonoBehaviour.
 * Each cycle waits, asks the grid for a possible match, plays a hint animation on its items one
 * after another, and calls Hint again to schedule the next cycle. Disable stops the coroutine and
 * the animations, and the coroutine disables hinting itself when a move is under way or the level
 * turns hints off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class HintSystem
{
    public event EventHandler HintSystemEnabled;

    public event EventHandler HintSystemDisabled;

    /// <summary>
    /// MonoBehaviour that hosts the hint coroutine, since this serializable class cannot run
    /// coroutines itself.
    /// </summary>
    private MonoBehaviour systemManager;

    private Grid grid;

    /// <summary>
    /// The running coroutine, kept so that a new cycle or Disable can stop it before another one
    /// starts.
    /// </summary>
    private IEnumerator hintEnumerator;

    [SerializeField]
    private SubsystemSettings hintSettings;

    /// <summary>
    /// Items animated in the current cycle; IsTarget checks membership, and Disable stops their
    /// animations before clearing the list.
    /// </summary>
    private readonly List<Item> targetItems = new List<Item>();

    /// <summary>
    /// Stays false until the first cycle has shown targets, and decides whether InitialDelay or
    /// CycleInterval is used as the wait.
    /// </summary>
    private bool HintRunning { get; set; }

    public bool HintingEnabled { get; private set; }

    public SubsystemSettings HintSettings
    {
        get { return hintSettings; }
        set { hintSettings = value; }
    }

    private bool Initialized { get; set; }

    public void Enable()
    {
        Initialize();
        HintingEnabled = true;
        // Reset so that the first cycle after enabling waits InitialDelay rather than
        // CycleInterval.
        HintRunning = false;
        Hint();
        HintSystemEnabled.Raise(this);
    }

    public void Disable()
    {
        if (hintEnumerator != null)
        {
            systemManager.StopCoroutine(hintEnumerator);
        }
        foreach (Item item in targetItems)
        {
            item.StopAnimation(true);
        }
        targetItems.Clear();
        HintingEnabled = false;
        HintSystemDisabled.Raise(this);
    }

    public void Initialize()
    {
        if (Initialized)
        {
            return;
        }
        systemManager = GamePlay.Instance;
        grid = Grid.Instance;
        Initialized = true;
    }

    public bool IsTarget(Item item)
    {
        return targetItems.Contains(item);
    }

    private void Hint()
    {
        // Unity's bool check also fails for destroyed objects; Reset then clears Initialized so
        // that the next Enable fetches fresh singletons.
        if (!systemManager || !grid)
        {
            Reset();
            return;
        }
        if (!HintingEnabled)
        {
            return;
        }
        if (hintEnumerator != null)
        {
            systemManager.StopCoroutine(hintEnumerator);
        }
        hintEnumerator = HintCoroutine();
        systemManager.StartCoroutine(hintEnumerator);
    }

    private IEnumerator HintCoroutine()
    {
        // With the default settings, the first wait is 3.5 s and each later wait is 1 s.
        float waitTime = HintRunning ? hintSettings.CycleInterval : hintSettings.InitialDelay;
        yield return new WaitForSeconds(waitTime);
        if ((InputFlags.MoveOngoing) || GamePlay.CurrentLevelData.HintsDisabled)
        {
            Disable();
        }
        else
        {
            HintRunning = true;
            SelectTargets();
            foreach (Item item in targetItems)
            {
                // Each item waits StaggerInterval before it starts, and any running animation is
                // stopped first so the hint animation begins from the start.
                yield return new WaitForSeconds(hintSettings.StaggerInterval);
                item.StopAnimation(true);
                item.Play(AnimationType.ItemHint);
            }
        }
        // Schedules the next cycle; after Disable, HintingEnabled is false, so Hint returns
        // without restarting.
        Hint();
    }

    private void SelectTargets()
    {
        List<Cell> possibleMatches;
        if (!grid.HasPossibleMatches(out possibleMatches))
        {
            Debug.LogError("Tried to show a hint while not having any possible matches!");
        }
        targetItems.Clear();
        targetItems.AddRange(possibleMatches.GetItems());
    }

    private void Reset()
    {
        systemManager = null;
        grid = null;
        targetItems.Clear();
        Initialized = false;
    }

    public void SetHinting(bool enabled)
    {
        if (enabled)
        {
            Enable();
        }
        else
        {
            Disable();
        }
    }

    [Serializable]
    public class SubsystemSettings
    {
        [SerializeField]
        private float initialDelay = 3.5f;

        [SerializeField]
        private float cycleInterval = 1f;

        [SerializeField]
        private float staggerInterval;

        public float InitialDelay
        {
            get { return initialDelay; }
            set { initialDelay = value; }
        }

        public float CycleInterval
        {
            get { return cycleInterval; }
            set { cycleInterval = value; }
        }

        public float StaggerInterval
        {
            get { return staggerInterval; }
            set { staggerInterval = value; }
        }
    }
}
