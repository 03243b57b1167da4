/// <summary>
/// Reminder kinds: early, late and hearts refill, numbered 0 to 2.
/// </summary>
public enum ReminderType
{
    Early,
    Late,
    HeartsRefill
}
