// Stand-in for Google Play Games for Unity: the platform (sign-in and achievements recorded as Unity's local platform does) and the types the game's copies of its files name.
using System;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : Local
    {
        private static PlayGamesPlatform platform;

        public static PlayGamesPlatform Instance
        {
            get { return platform ?? (platform = new PlayGamesPlatform()); }
        }

        /// <summary>Makes this the platform that UnityEngine.Social forwards to.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public void ShowAchievementsUI(Action<UIStatus> callback)
        {
            if (this.authenticated)
                this.ShowAchievementsUI();
            if (callback != null)
                callback(this.authenticated ? UIStatus.Valid : UIStatus.NotAuthorized);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    /// <summary>How a Play Games view ended.</summary>
    public enum UIStatus
    {
        Valid,
        NotAuthorized
    }

    /// <summary>The outcome of a request to the service; no caller reads one.</summary>
    public enum ResponseStatus
    {
    }
}

namespace GooglePlayGames.BasicApi.Events
{
    public interface IEvent
    {
    }
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class TurnBasedMatch
    {
    }

    public class Invitation
    {
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public interface ISavedGameMetadata
    {
    }
}

namespace GooglePlayGames.BasicApi.Nearby
{
    public class EndpointDetails
    {
    }
}
