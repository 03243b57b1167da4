// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): a local platform that signs the player in and records achievement reports.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        string userName { get; }
        string id { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportProgress(string achievementID, double progress, Action<bool> callback);

        void ShowAchievementsUI();
    }

    /// <summary>
    /// The platform on the device: signs in at once as the machine's user, keeps each achievement's
    /// reports in order (refused before sign-in) and counts how often the achievements view opened.
    /// </summary>
    public class Local : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser { get { return this; } }

        public bool authenticated { get; private set; }

        public string userName { get; private set; } = string.Empty;

        public string id { get; private set; } = string.Empty;

        /// <summary>Every accepted report: achievement id and progress (0..100).</summary>
        public List<KeyValuePair<string, double>> Reports { get; } = new List<KeyValuePair<string, double>>();

        public int AchievementsUIShown { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            this.authenticated = true;
            this.userName = Environment.UserName;
            this.id = Environment.UserName;
            if (callback != null)
                callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (this.authenticated)
                this.Reports.Add(new KeyValuePair<string, double>(achievementID, progress));
            if (callback != null)
                callback(this.authenticated);
        }

        public void ShowAchievementsUI()
        {
            this.AchievementsUIShown++;
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : Local
    {
        public static void ShowDefaultAchievementCompletionBanner(bool value)
        {
        }
    }
}

namespace UnityEngine
{
    /// <summary>Forwards to the active platform: the local one until another is activated.</summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new Local();

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}
