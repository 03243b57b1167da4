/// <summary>
/// Numbered keys where explicit values leave gaps at 10, 12 to 15, and 38 to 39. Entries such as
/// RedeemableLives = 29 and LastStoredDate = 42 are out of order, so a new member needs an unused
/// value chosen by hand.
/// </summary>
public enum PlayerPreference
{
	None,
	Achievements,
	Currency,
	GameCenterUser,
	HighestScore,
	LastUser,
	MusicVolume,
	Players,
	ProfileCount,
	ShowTutorial,
	SoundVolume = 11,
	SwappedControls = 16,
	RecordReplays,
	FaceCam,
	CurrentLevel,
	Scores,
	Gold,
	ExtraMoves,
	Hearts,
	HeartsExtension,
	MultiColourBomb,
	PaperKite,
	CurrentLives,
	MaxLives,
	LastLifeTime = 30,
	RedeemableLives = 29,
	UnlockedLevel21 = 31,
	UnlockedLevel34,
	MiniGame,
    StatusOffline,
    StatusScene,
    StatusType,
    StatusFailedActivation,
    RateApp = 40,
    RateAttempt,
    EarlyReminder = 43,
    LateReminder,
    LastStoredDate = 42,
    SkipGooglePlayLogin = 45,
    CompanionNotifications,
    CompanionNotificationIds
}
