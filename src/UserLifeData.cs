using System;
using UnityEngine;

/// <summary>
/// A player's lives: one comes back every GlobalController.HeartRefillRate seconds up to the
/// maximum, also for the time the game was closed (TimeSync).
/// </summary>
public class UserLifeData
{
    private const int DefaultMaxLives = 5;
    private const int ExtensionLives = 3;

    private readonly UserInventory inventory;

    public UserLifeData(UserInventory inventory)
    {
        this.inventory = inventory;
        CurrentLives = DefaultMaxLives;
        LastLifeTimestamp = DateTime.UtcNow;
    }

    public event EventHandler<TimeSyncEventArgs> TimeSynced;

    public int CurrentLives { get; set; }

    /// <summary>When the last life came back, or the timer started (UTC).</summary>
    public DateTime LastLifeTimestamp { get; set; }

    public int MaxLives
    {
        get { return inventory.HeartsExtension ? DefaultMaxLives + ExtensionLives : DefaultMaxLives; }
    }

    public int MissingLives
    {
        get { return Mathf.Max(0, MaxLives - CurrentLives); }
    }

    private static float RefillRate
    {
        get
        {
            GlobalController globalController = Singleton<GlobalController>.Instance;
            return globalController != null ? globalController.HeartRefillRate : 1800f;
        }
    }

    /// <summary>
    /// Gives back the lives that came back since LastLifeTimestamp and tells TimeSynced how long
    /// the timer of the next one has run.
    /// </summary>
    public void TimeSync(bool serverTime)
    {
        DateTime now = DateTime.UtcNow;
        TimeSpan elapsed = TimeSpan.Zero;
        if (CurrentLives >= MaxLives)
        {
            LastLifeTimestamp = now;
        }
        else
        {
            double rate = RefillRate;
            elapsed = now - LastLifeTimestamp;
            int refilled = (int)(elapsed.TotalSeconds / rate);
            if (refilled > 0)
            {
                CurrentLives = Mathf.Min(MaxLives, CurrentLives + refilled);
                LastLifeTimestamp = CurrentLives >= MaxLives ? now : LastLifeTimestamp.AddSeconds(refilled * rate);
                elapsed = now - LastLifeTimestamp;
            }
        }

        TimeSynced.Raise(this, new TimeSyncEventArgs(elapsed));
    }

    /// <summary>
    /// One life more; restarting the refill timer when asked, and never past the maximum when capped.
    /// </summary>
    public void AddLife(bool resetTimestamp, bool capAtMax)
    {
        if (capAtMax && CurrentLives >= MaxLives)
        {
            return;
        }

        CurrentLives++;
        if (resetTimestamp)
        {
            LastLifeTimestamp = DateTime.UtcNow;
        }
    }

    public void SubtractLife()
    {
        if (CurrentLives <= 0)
        {
            return;
        }

        if (CurrentLives >= MaxLives)
        {
            LastLifeTimestamp = DateTime.UtcNow;
        }
        CurrentLives--;
    }
}
