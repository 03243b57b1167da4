/// <summary>
/// Shared game enums for achievements, ads, animations, audio, atlases, caching, directions and
/// decorations. Most members carry explicit numbers declared out of numeric order, so the number,
/// not the position, identifies each member, and existing numbers must stay unchanged when members
/// are added.
/// </summary>
public enum AchievementIdentifier {
	None = 0,
	BeatTheClock = 6,
	BreakingThrough1 = 14,
	BreakingThrough2 = 15,
	DownWithLotus = 2,
	HitTheSpot = 5,
	KingOfJungle = 3,
	MoreYouStruggle = 1,
	ReachingForTheSky = 4,
	WellTravelled1 = 7,
	WellTravelled2 = 8,
	WellTravelled3 = 9,
	WellTravelled4 = 10,
	WellTravelled5 = 11,
	WellTravelled6 = 12,
	WellTravelled7 = 13,
}

public enum AchievementType {
	None = 0,
	BeatLevelMode = 4,
	BeatLevelNumber = 1,
	BeatMechanics = 2,
	BreakBarrier = 3,
}

public enum AdLocation {
	None = 0,
	Banner = 2,
	RewardedVideo = 1,
}

public enum AdResult {
	None = 0,
	Failed = 1,
	Finished = 2,
	Skipped = 3,
}

public enum AnimationType {
	None = 0,
	Frozen = 1,
	HandDirection = 6,
	Idle = 2,
	ItemHint = 4,
	ItemPreview = 5,
	Jump = 7,
	Scared = 3,
}

/// <summary>
/// HD is 0, so an unset field of this type means HD.
/// </summary>
public enum AtlasResolution {
	HD = 0,
	SD = 1,
}

public enum AudioSourcePoolType {
	None = 0,
	Music = 1,
	SoundEffect = 2,
}

/// <summary>
/// StarScore is the sound the star bar plays when a star fills; a new member needs a number not
/// already taken in this list.
/// </summary>
public enum AudioType {
	None = 0,
	Amazing = 36,
	BabyBuddyLevelComplete = 49,
	BombCreate = 1,
	BombCreateEndgame = 46,
	BombWithBomb = 15,
	BoosterActivated = 16,
	BoosterSelected = 18,
	Combo = 12,
	Colorful = 37,
	DropIn = 3,
	EggCrack = 25,
	EggHatch = 26,
	EggMatch = 27,
	ExtraMovesActivate = 48,
	FangGrow = 31,
	FangMatch = 32,
	Fireworks = 33,
	GameMusic = 4,
	GameOver = 5,
	LevelCompletePanel = 34,
	LotusMatch = 47,
	Match3 = 6,
	Match4ItemCreation = 7,
	Match5ItemCreation = 11,
	MapMusic = 24,
	MapCharacterShow = 45,
	MenuMusic = 8,
	MenuLoop = 30,
	MenuIntro = 29,
	MinigameShow = 21,
	MinigameSpin = 22,
	MinigamePrizeReveal = 23,
	MovesLeftAlarm = 19,
	MoveStarted = 9,
	MoveCancelled = 10,
	MultiColourWithBomb = 14,
	MultiColourWithColour = 13,
	NoMoreMoves = 41,
	Outstanding = 38,
	PanelClose = 39,
	PanelOpen = 40,
	PaperKite = 17,
	PurchaseConfirmation = 42,
	StarScore = 35,
	StraightBombExplosion = 2,
	TimeLeftAlarm = 20,
	TimerTick = 44,
	TutorialDialogue = 43,
	UISelect = 28,
}

public enum CacheStatus {
	NotStarted = 0,
	Failure = 1,
	Success = 2,
}

/// <summary>
/// Directions are numbered clockwise from North at 1 to Northwest at 8, with None at 0.
/// </summary>
public enum CardinalDirection {
	None = 0,
	North = 1,
	Northeast = 2,
	East = 3,
	Southeast = 4,
	South = 5,
	Southwest = 6,
	West = 7,
	Northwest = 8,
}

public enum DecorationType {
	None = 0,
	Arrow = 2,
	Nest = 1,
}

/// <summary>
/// Only vertical drags are named.
/// </summary>
public enum DragDirection {
	None = 0,
	North = 1,
	South = 2,
}
