/*
 * Schedules local reminder notifications on Android and registers the device for remote pushes
 * through the Parse installation table. On pause it schedules an early and a late reminder unless
 * each is already marked sent, records missing hearts when lives are low, and stores the pause
 * time. On resume it cancels scheduled notifications and marks a reminder as sent once the days
 * since that stored pause exceed its interval. Initialize restores a saved installation id and
 * hooks the messaging service events. SetupPushNotifications saves the installation with the
 * current device token and user id, and SendPush targets installations by the receiver's user id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Parse;
using UnionAssets.FLE;
using UnityEngine;

public class NotificationManager : MonoBehaviour
{
    /// <summary>
    /// Days until the early reminder fires; the resume check compares elapsed days against the same
    /// value.
    /// </summary>
    private int earlyReminderInterval = 2;
    private int lateReminderInterval = 7;
    private bool tokenSent;
    /// <summary>
    /// Kept across calls so a repeated CreateInstallation updates the same installation row instead
    /// of creating another.
    /// </summary>
    private ParseObject currentInstallation;
    private GlobalController globalController;
    private UserManager userManager;
    private bool initialized;

    /// <summary>
    /// lastDate minus now is negative after a pause, so Mathf.Abs turns it into elapsed days.
    /// span.Days truncates, so 2 days and 23 hours counts as 2 and does not pass the early check,
    /// while 3 full days does.
    /// </summary>
    private void CheckLocalNotificationStatus()
    {
        // Gets DataTime from last registered date
        DateTime lastDate = PlayerPreferenceExtension.GetDateTime(PlayerPreference.LastStoredDate);

        // Gets time since last registered date
        TimeSpan span = lastDate.Subtract(DateTime.UtcNow);

        // Clear all notifications
        ClearNotifications();

        // Before sending notification check to see if last reminder
        // interval == if notification has already been sent
        if (Mathf.Abs(span.Days) > this.earlyReminderInterval && !PlayerPreferenceExtension.GetBool(PlayerPreference.EarlyReminder))
        {
            // Set notification as sent
            PlayerPreferenceExtension.SetBool(PlayerPreference.EarlyReminder, true);
        }

        // Before sending notification check to see if last reminder
        // interval == if notification has already been sent
        if (Mathf.Abs(span.Days) > this.lateReminderInterval && !PlayerPreferenceExtension.GetBool(PlayerPreference.LateReminder))
        {
            // Set notification as sent
            PlayerPreferenceExtension.SetBool(PlayerPreference.LateReminder, true);
        }
    }

    /// <summary>
    /// Cancels every scheduled local notification, including both reminders set when the app
    /// paused.
    /// </summary>
    private void ClearNotifications()
    {
        // Clear Android Notification
        AndroidNotificationManager.instance.CancelAllLocalNotifications();
    }

    /// <summary>
    /// Creates the installation object only if Initialize did not restore one, then writes the
    /// current registration id and user id and saves. On success the object id is stored under
    /// "currentInstallation" so the next launch reuses it; a fault is logged and nothing is stored.
    /// </summary>
    private IEnumerator CreateInstallation()
    {
        if (currentInstallation == null)
        {
            currentInstallation = ParseObject.Create("_Installation");
        }

        currentInstallation["deviceToken"] = GoogleCloudMessageService.instance.registrationId;
        currentInstallation["UserId"] = userManager.CurrentUser.Id;
        Task task = currentInstallation.SaveAsync();
        while (!task.IsCompleted)
        {
            yield return null;
        }

        if (task.IsFaulted)
        {
            Debug.LogError("Could not save the installation: " + task.Exception.InnerException.Message);
            yield break;
        }

        // Reached only after a successful save, so ObjectId is set by this point.
        PlayerPrefs.SetString("currentInstallation", currentInstallation.ObjectId);
        PlayerPrefs.Save();
    }

    private void HandlePushNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        // If the game is in the foreground, we can hide the "background" push notification
        if (isActive)
        {
            AndroidNotificationManager.instance.HideAllNotifications();
        }
    }

    /// <summary>
    /// Both Start and OnApplicationPause call this, and a pause may arrive first, so the flag keeps
    /// the setup to a single run.
    /// </summary>
    private void Initialize()
    {
        if (initialized)
        {
            return;
        }

        initialized = true;
        globalController = Singleton<GlobalController>.Instance;
        userManager = globalController.UserManager;

        if (PlayerPrefs.HasKey("currentInstallation"))
        {
            string objectId = PlayerPrefs.GetString("currentInstallation");
            // CreateWithoutData refers to the existing row by id without fetching it, so
            // CreateInstallation's save updates that row.
            currentInstallation = ParseObject.CreateWithoutData("_Installation", objectId);
        }

        GoogleCloudMessageService.instance.addEventListener("cloud_message_service_registration_failed", OnGCMRegistrationFailed);
        GoogleCloudMessageService.instance.addEventListener("cloud_message_service_registration_recived", OnGCMRegistered);
        GoogleCloudMessageService.instance.addEventListener("cloud_message_loaded", OnMessageLoaded);
        GoogleCloudMessageService.instance.InitOneSignalNotifications();
        // Foreground pushes then reach HandlePushNotification, which hides the tray notifications
        // while the game is active.
        GoogleCloudMessageService.ActionGameThriveNotificationReceived += HandlePushNotification;
    }

    private void OnGCMRegistrationFailed()
    {        
        AN_PoupsProxy.showMessage("Registration Failed", "GCM Registration failed");
    }

    private void OnNotificationIdLoaded(int notificationid)
    {
        AN_PoupsProxy.showMessage("Loaded", "App was launched with notification id: " + notificationid);
    }

    private void OnGCMRegistered()
    {
        AN_PoupsProxy.showMessage("Registered", "GCM Registration ID: " + GoogleCloudMessageService.instance.registrationId);
    }

    private void OnMessageLoaded()
    {
        AN_PoupsProxy.showMessage("Message Loaded", "Last GCM Message: " + GoogleCloudMessageService.instance.lastMessage);
    }

    /// <summary>
    /// Calls Initialize because this can fire before Start, and the pause branch needs
    /// globalController.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        Initialize();

        if (pauseStatus)
        {
            // Was this a first time reminder?
            if (!PlayerPreferenceExtension.GetBool(PlayerPreference.EarlyReminder))
            {
                // Send early notification warning
                this.SendLocalNotification(ReminderType.Early, earlyReminderInterval, Localization.Get("Notification.LetsPlay"));
            }

            // Was this a first time reminder?
            if (!PlayerPreferenceExtension.GetBool(PlayerPreference.LateReminder))
            {
                // Send late notification warning
                this.SendLocalNotification(ReminderType.Late, lateReminderInterval, Localization.Get("Notification.ForgotToPlay"));
            }

            // With MaxLives 5 this triggers at 2 lives or fewer, and only when the Settings Gold
            // flag is on; the missing count and a value under "PHAPPY" are stored for later reads.
            UserData userData = globalController.UserManager.CurrentUser;
            if (userData.LifeData.CurrentLives <= userData.LifeData.MaxLives - 3 && Singleton<Settings>.Instance.Gold)
            {
                int missingHearts = userData.LifeData.MissingLives;

                // Save missing hearts for the getMore happy story
                PlayerPrefs.SetInt("defaults.missing.hearts", missingHearts);

                PlayerPrefs.SetInt("PHAPPY", 2);
            }

            // Last sync date
            PlayerPreferenceExtension.SetDateTime(PlayerPreference.LastStoredDate, DateTime.UtcNow);
        }
        else
        {
            // Resume path: cancels pending notifications and decides, from the time stored at the
            // last pause, whether each reminder is now marked sent.
            this.CheckLocalNotificationStatus();
        }
    }

    /// <summary>
    /// Converts invokeTime days into a delay in seconds; 2 days gives about 172800, and the cast
    /// truncates any fraction left by the two separate UtcNow reads.
    /// </summary>
    public void SendLocalNotification(ReminderType type, int invokeTime, string message)
    {
        // Set the name of the notification
        string title = Application.productName;

        // Calculates time in seconds for Android Notification
        TimeSpan span = DateTime.UtcNow.AddDays(invokeTime).Subtract(DateTime.UtcNow);

        // Android Notification
        AndroidNotificationManager.instance.ScheduleLocalNotification(
            title, message, (int)span.TotalSeconds);
    }

    /// <summary>
    /// Offline users never send pushes; the coroutine starts only for online ones.
    /// </summary>
    public void SendPush(PushType pushType, UserData receiverUserData)
    {
        if (userManager.CurrentUser.Offline)
        {
            return;
        }

        StartCoroutine(SendPushNotification(pushType, receiverUserData));
    }

    private IEnumerator SendPushNotification(PushType pushType, UserData receiverUserData)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        // The alert text comes from the localization key "PushType." plus the enum name, formatted
        // with the sender's first name as {0}.
        data["alert"] = string.Format(Localization.Get("PushType." + pushType), userManager.CurrentUser.FirstName);
        data["pushType"] = pushType.ToString();
        // Goes to every installation whose UserId matches the receiver, as written by
        // CreateInstallation.
        Task task = ParsePush.SendDataAsync(data, ParseInstallation.Query.WhereEqualTo("UserId", receiverUserData.Id));
        while (!task.IsCompleted)
        {
            yield return null;
        }

        // A failure is only logged; there is no retry.
        if (task.IsFaulted)
        {
            Debug.LogError("Could not send the push: " + task.Exception.InnerException.Message);
        }
    }

    public void SetupPushNotifications()
    {
        StartCoroutine(this.CreateInstallation());
    }

    private void Start()
    {
        Initialize();
    }
}
