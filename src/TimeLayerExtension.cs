using System.Collections;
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

    /// <summary>
    /// Plays the clip on the layer's clock. The engine runs a clip on game time; on the other layers
    /// the clip's state stands still and the TimeKeeper moves it on by unscaled time until its end.
    /// </summary>
    public static void Play(this Animation animation, string clipName, TimeLayer layer)
    {
        animation.Play(clipName);
        if (layer != TimeLayer.GameTime)
        {
            Singleton<TimeKeeper>.Instance.StartCoroutine(Advance(animation, animation[clipName], layer));
        }
    }

    private static IEnumerator Advance(Animation animation, AnimationState state, TimeLayer layer)
    {
        state.speed = 0f;
        state.time = 0f;
        while (animation != null && animation.IsPlaying(state.name) && state.time < state.length)
        {
            yield return null;
            state.time += layer.GetDeltaTime();
        }
        if (animation != null)
        {
            animation.Stop(state.name);
        }
        state.speed = 1f;
    }

    public static bool IsPlayingOnTimeLayer(this Animation animation, TimeLayer layer)
    {
        return animation.isPlaying;
    }
}
