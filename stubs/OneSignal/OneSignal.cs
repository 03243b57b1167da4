// Stand-in for the OneSignal push SDK's types that the game's copy of its platform interface names (here a namespace, as that copy imports it).
using System.Collections.Generic;

namespace OneSignal
{
    /// <summary>How much the SDK logs; no caller picks a level.</summary>
    public enum LOG_LEVEL
    {
    }

    /// <summary>A push notification arrived: its text, its extra data, and whether the game was in front.</summary>
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);
}
