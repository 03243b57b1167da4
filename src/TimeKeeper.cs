using System.Collections;
using UnityEngine;

/// <summary>
/// The game's clocks: game time follows Time.timeScale (GameTimeScale), the other time layers run
/// on unscaled time.
/// </summary>
public class TimeKeeper : Singleton<TimeKeeper>
{
    /// <summary>The last frame's length in real time, whatever the time scale.</summary>
    public static float RealDeltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }

    public static float GameTimeScale
    {
        get { return Time.timeScale; }
        set { Time.timeScale = value; }
    }

    /// <summary>
    /// Waits until the given seconds have passed on the time layer's clock.
    /// </summary>
    public IEnumerator TimeLayerWaitForSeconds(float seconds, TimeLayer layer)
    {
        float elapsed = 0f;
        while (elapsed < seconds)
        {
            yield return null;
            elapsed += layer.GetDeltaTime();
        }
    }
}
