/// <summary>
/// A message a player received: a Facebook app request (heart gift or request) or a companion
/// reward of the gold edition.
/// </summary>
public class UserNotification
{
    private UserNotification()
    {
    }

    public string NotificationId { get; private set; }
    public string SenderId { get; private set; }
    public string ReceiverId { get; private set; }
    public UserNotificationType Type { get; private set; }

    public static UserNotification Create(string notificationId, string senderId, string receiverId, UserNotificationType type)
    {
        return new UserNotification
        {
            NotificationId = notificationId,
            SenderId = senderId,
            ReceiverId = receiverId,
            Type = type
        };
    }

    /// <summary>
    /// Takes the message out of the mailbox; a Facebook request is deleted, which reloads the requests.
    /// </summary>
    public void Accept()
    {
        UserManager userManager = Singleton<GlobalController>.Instance.UserManager;
        userManager.CurrentUser.UserNotifications.Remove(this);
        if (!Type.IsSpecialGift())
        {
            userManager.FacebookWrapper.DeleteRequest(NotificationId);
        }
    }
}
