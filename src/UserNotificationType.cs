/// <summary>
/// User notification kinds, where the BB entries cover six reward kinds.
/// </summary>
public enum UserNotificationType
{
	None,
	System,
	HeartGift,
	HeartRequest,
    BBRewardHeart,
    BBRewardGold,
    BBReward5Moves,
    BBRewardPaperKite,
    BBRewardMulticolor,
    BBRewardHeartRefill
}
