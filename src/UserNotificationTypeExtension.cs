public static class UserNotificationTypeExtension
{
    /// <summary>The text the mailbox shows for a message of this kind.</summary>
    public static string GetLocalizedDescription(this UserNotificationType type)
    {
        return Localization.Get("UserNotificationType." + type);
    }

    /// <summary>The companion rewards of the gold edition (the BB kinds).</summary>
    public static bool IsSpecialGift(this UserNotificationType type)
    {
        return type >= UserNotificationType.BBRewardHeart;
    }
}
