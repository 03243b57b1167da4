// Stand-in for Unity Ads (UnityEngine.Advertisements): each placement's ad is cached 1 s after the start and after each showing, and plays for 2 s.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    /// <summary>
    /// The SDK starts on its own, so a placement (null = the default one) is ready CacheTime
    /// seconds of unscaled engine time after the start, and again that long after each showing
    /// ends. Show plays the ad for ShowTime seconds on a hidden object, then reports Finished;
    /// an ad that is not ready reports Failed at once.
    /// </summary>
    public static class Advertisement
    {
        private const float CacheTime = 1f;
        private const float ShowTime = 2f;

        private static Player player;

        private static Player Runner
        {
            get
            {
                // A fresh player after Engine.Reset, whose scenes no longer hold the old one.
                if (player == null || Array.IndexOf(Engine.PersistentScene.GetRootGameObjects(), player.gameObject) < 0)
                {
                    GameObject go = new GameObject("UnityAds");
                    Object.DontDestroyOnLoad(go);
                    player = go.AddComponent<Player>();
                }
                return player;
            }
        }

        public static bool IsReady(string placementId = null)
        {
            return Runner.IsReady(placementId ?? string.Empty);
        }

        public static void Show(string placementId, ShowOptions options)
        {
            Action<ShowResult> callback = options != null ? options.resultCallback : null;
            string key = placementId ?? string.Empty;
            if (!Runner.IsReady(key))
            {
                if (callback != null)
                    callback(ShowResult.Failed);
                return;
            }
            Runner.StartCoroutine(Runner.Play(key, callback));
        }

        private class Player : MonoBehaviour
        {
            /// <summary>When each placement's next ad is cached; not ready while one plays.</summary>
            private readonly Dictionary<string, float> readyAt = new Dictionary<string, float>();

            public bool IsReady(string key)
            {
                float at;
                if (!this.readyAt.TryGetValue(key, out at))
                    at = CacheTime;
                return Time.unscaledTime >= at;
            }

            public IEnumerator Play(string key, Action<ShowResult> callback)
            {
                this.readyAt[key] = float.MaxValue;
                yield return new WaitForSecondsRealtime(ShowTime);
                this.readyAt[key] = Time.unscaledTime + CacheTime;
                if (callback != null)
                    callback(ShowResult.Finished);
            }
        }
    }
}
