// Stand-in for the Android Native plugin (UnionAssets.FLE): local notifications, cloud messages and pop-ups, recorded for reading; the notifications and pop-ups also logged.
using System;
using System.Collections.Generic;

namespace UnionAssets.FLE
{
    /// <summary>A local notification as it was scheduled.</summary>
    public class ScheduledNotification
    {
        public ScheduledNotification(int id, string title, string message, int seconds)
        {
            this.Id = id;
            this.Title = title;
            this.Message = message;
            this.Seconds = seconds;
        }

        public int Id { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }

        /// <summary>Seconds from scheduling to showing.</summary>
        public int Seconds { get; private set; }
    }

    /// <summary>Keeps the scheduled local notifications until they are cancelled.</summary>
    public class AndroidNotificationManager
    {
        private static AndroidNotificationManager manager;
        private int lastId;

        public static AndroidNotificationManager instance
        {
            get { return manager ?? (manager = new AndroidNotificationManager()); }
        }

        public List<ScheduledNotification> Scheduled { get; } = new List<ScheduledNotification>();

        /// <summary>How many times the shown notifications were hidden.</summary>
        public int HideCount { get; private set; }

        public int ScheduleLocalNotification(string title, string message, int seconds)
        {
            this.lastId++;
            UnityEngine.Debug.Log("Local notification " + this.lastId + " in " + seconds + " s: " + message);
            this.Scheduled.Add(new ScheduledNotification(this.lastId, title, message, seconds));
            return this.lastId;
        }

        public void CancelAllLocalNotifications()
        {
            UnityEngine.Debug.Log("Local notifications cancelled: " + this.Scheduled.Count);
            this.Scheduled.Clear();
        }

        public void HideAllNotifications()
        {
            this.HideCount++;
        }
    }

    /// <summary>
    /// Push registration. No push service is reached here: it records the listeners and that
    /// OneSignal was started, and never registers or receives a message.
    /// </summary>
    public class GoogleCloudMessageService
    {
        private static GoogleCloudMessageService service;

        public static event Action<string, Dictionary<string, object>, bool> ActionGameThriveNotificationReceived;

        public static GoogleCloudMessageService instance
        {
            get { return service ?? (service = new GoogleCloudMessageService()); }
        }

        /// <summary>The handlers added, by event name.</summary>
        public Dictionary<string, List<Action>> Listeners { get; } = new Dictionary<string, List<Action>>();

        public string registrationId { get; private set; } = string.Empty;

        public string lastMessage { get; private set; } = string.Empty;

        public void addEventListener(string eventName, Action handler)
        {
            List<Action> handlers;
            if (!this.Listeners.TryGetValue(eventName, out handlers))
                this.Listeners[eventName] = handlers = new List<Action>();
            handlers.Add(handler);
        }

        public void InitOneSignalNotifications()
        {
        }
    }

    /// <summary>Native pop-ups: each message is logged and kept.</summary>
    public static class AN_PoupsProxy
    {
        public static List<KeyValuePair<string, string>> Shown { get; } = new List<KeyValuePair<string, string>>();

        public static void showMessage(string title, string message)
        {
            UnityEngine.Debug.Log(title + ": " + message);
            Shown.Add(new KeyValuePair<string, string>(title, message));
        }
    }
}
