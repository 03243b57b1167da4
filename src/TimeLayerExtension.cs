using UnityEngine;

/// <summary>
/// The clock of each time layer: game time follows Time.timeScale (which TimeKeeper.GameTimeScale
/// sets), the menu, real and user layers run on unscaled time.
/// </summary>
public static class TimeLayerExtension
{
    public static float GetDeltaTime(this TimeLayer layer)
    {
        return layer == TimeLayer.GameTime ? Time.deltaTime : Time.unscaledDeltaTime;
    }

    public static float GetTime(this TimeLayer layer)
    {
        return layer == TimeLayer.GameTime ? Time.time : Time.unscaledTime;
    }

    public static void Play(this Animation animation, string clipName, TimeLayer layer)
    {
        animation.Play(clipName);
    }

    public static bool IsPlayingOnTimeLayer(this Animation animation, TimeLayer layer)
    {
        return animation.isPlaying;
    }
}
