/*
 * Push-notification platform contract covering log levels, registration, and sending, reading and
 * deleting key/value tags. It also forwards app pause state, requests ids, and raises a
 * received-notification event from a JSON string.
 */
using OneSignal;
using System.Collections.Generic;

public interface OneSignalPlatform
{
    void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel);

    void RegisterForPushNotifications();

    void SendTag(string tagName, string tagValue);

    void SendTags(IDictionary<string, string> tags);

    void GetTags();

    void DeleteTag(string key);

    void DeleteTags(IList<string> keys);

    void OnApplicationPause(bool paused);

    void IdsAvailable();

    void FireNotificationReceivedEvent(string jsonString, NotificationReceived notificationReceived);
}
