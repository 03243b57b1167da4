/*
 * Google Play Games values as C# enums: achievement states and types, leaderboard spans and
 * collections, connection states, request types, log levels, status and activity result codes,
 * invitation types, quest orders, states and filters, and real-time message kinds. Every member
 * has an explicit number, so integer codes cast straight to a member and declaration order has no
 * effect on values. Some enums have no member at 0 or leave gaps, so a default or unlisted integer
 * may cast to a value that no member names.
 */
using UnityEngine;

/// <summary>
/// STATE_UNLOCKED is 0, so an unset field of this type reads as unlocked.
/// </summary>
public enum GPAchievementState {
        /// <summary>
        /// STATE_UNLOCKED
        /// </summary>
	STATE_UNLOCKED = 0,
        /// <summary>
        /// STATE_REVEALED
        /// </summary>
	STATE_REVEALED = 1,
        /// <summary>
        /// STATE_HIDDEN
        /// </summary>
	STATE_HIDDEN = 2
}

/// <summary>
/// Incremental achievements are 1; a default value is TYPE_STANDARD.
/// </summary>
public enum GPAchievementType {
        /// <summary>
        /// TYPE_STANDARD
        /// </summary>
	TYPE_STANDARD = 0,
        /// <summary>
        /// TYPE_INCREMENTAL
        /// </summary>
	TYPE_INCREMENTAL = 1
}

/// <summary>
/// Declared longest first, but values rise with span length: TODAY 0, WEEK 1, ALL_TIME 2, so
/// comparing values orders spans from shortest to longest.
/// </summary>
public enum GPBoardTimeSpan {
        /// <summary>
        /// ALL_TIME
        /// </summary>
	ALL_TIME = 2,
        /// <summary>
        /// WEEK
        /// </summary>
	WEEK = 1,
        /// <summary>
        /// TODAY
        /// </summary>
	TODAY = 0
}

/// <summary>
/// GLOBAL is 0 and so is the default collection.
/// </summary>
public enum GPCollectionType {
        /// <summary>
        /// GLOBAL
        /// </summary>
	GLOBAL = 0,
        /// <summary>
        /// FRIENDS
        /// </summary>
	FRIENDS = 1
}

/// <summary>
/// Values rise as a connection progresses, from 0 unconfigured to 3 connected, so a comparison such
/// as &gt;= STATE_CONNECTING covers both connecting and connected.
/// </summary>
public enum GPConnectionState {
        /// <summary>
        /// STATE_UNCONFIGURED
        /// </summary>
	STATE_UNCONFIGURED = 0,
        /// <summary>
        /// STATE_DISCONNECTED
        /// </summary>
	STATE_DISCONNECTED = 1,
        /// <summary>
        /// STATE_CONNECTING
        /// </summary>
	STATE_CONNECTING = 2,
        /// <summary>
        /// STATE_CONNECTED
        /// </summary>
	STATE_CONNECTED = 3
}

/// <summary>
/// No member is 0, so default(GPGameRequestType) names neither gift nor wish.
/// </summary>
public enum GPGameRequestType {
        /// <summary>
        /// TYPE_GIFT
        /// </summary>
	TYPE_GIFT = 1,
        /// <summary>
        /// TYPE_WISH
        /// </summary>
	TYPE_WISH = 2
}

/// <summary>
/// Severity rises with the number, from VERBOSE 0 to ERROR 3, so a minimum level can be checked
/// with a single comparison.
/// </summary>
public enum GPLogLevel {
    VERBOSE = 0,
    INFO = 1,
    WARNING = 2,
    ERROR = 3
}

/// <summary>
/// Codes cover 0 to 7, then 14 and 15, then 2000 to 2003; numbers in the gaps, such as 8, cast to
/// values with no name here.
/// </summary>
public enum GP_AppStateStatusCodes {
        /// <summary>
        /// STATUS_OK
        /// </summary>
	STATUS_OK = 0,
        /// <summary>
        /// STATUS_INTERNAL_ERROR
        /// </summary>
	STATUS_INTERNAL_ERROR = 1,
        /// <summary>
        /// STATUS_CLIENT_RECONNECT_REQUIRED
        /// </summary>
	STATUS_CLIENT_RECONNECT_REQUIRED = 2,
        /// <summary>
        /// STATUS_NETWORK_ERROR_STALE_DATA
        /// </summary>
	STATUS_NETWORK_ERROR_STALE_DATA = 3,
        /// <summary>
        /// STATUS_NETWORK_ERROR_NO_DATA
        /// </summary>
	STATUS_NETWORK_ERROR_NO_DATA = 4,
        /// <summary>
        /// STATUS_NETWORK_ERROR_OPERATION_DEFERRED
        /// </summary>
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
        /// <summary>
        /// STATUS_NETWORK_ERROR_OPERATION_FAILED
        /// </summary>
	STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
        /// <summary>
        /// STATUS_DEVELOPER_ERROR
        /// </summary>
	STATUS_DEVELOPER_ERROR = 7,
        /// <summary>
        /// STATUS_WRITE_OUT_OF_DATE_VERSION
        /// </summary>
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
        /// <summary>
        /// STATUS_WRITE_SIZE_EXCEEDED
        /// </summary>
	STATUS_WRITE_SIZE_EXCEEDED = 2001,
        /// <summary>
        /// STATUS_STATE_KEY_NOT_FOUND
        /// </summary>
	STATUS_STATE_KEY_NOT_FOUND = 2002,
        /// <summary>
        /// STATUS_STATE_KEY_LIMIT_EXCEEDED
        /// </summary>
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003,
        /// <summary>
        /// STATUS_INTERRUPTED
        /// </summary>
	STATUS_INTERRUPTED = 14,
        /// <summary>
        /// STATUS_TIMEOUT
        /// </summary>
	STATUS_TIMEOUT = 15
}

/// <summary>
/// RESULT_OK is -1 and RESULT_CANCELED 0, with game-specific results from 10001 to 10008 after
/// RESULT_FIRST_USER at 1.
/// </summary>
public enum GP_GamesActivityResultCodes {
        /// <summary>
        /// RESULT_OK
        /// </summary>
	RESULT_OK = -1,
        /// <summary>
        /// RESULT_CANCELED
        /// </summary>
	RESULT_CANCELED = 0,
        /// <summary>
        /// RESULT_FIRST_USER
        /// </summary>
	RESULT_FIRST_USER = 1,
        /// <summary>
        /// RESULT_RECONNECT_REQUIRED
        /// </summary>
	RESULT_RECONNECT_REQUIRED = 10001,
        /// <summary>
        /// RESULT_SIGN_IN_FAILED
        /// </summary>
	RESULT_SIGN_IN_FAILED = 10002,
        /// <summary>
        /// RESULT_LICENSE_FAILED
        /// </summary>
	RESULT_LICENSE_FAILED = 10003,
        /// <summary>
        /// RESULT_APP_MISCONFIGURED
        /// </summary>
	RESULT_APP_MISCONFIGURED = 10004,
        /// <summary>
        /// RESULT_LEFT_ROOM
        /// </summary>
	RESULT_LEFT_ROOM = 10005,
        /// <summary>
        /// RESULT_NETWORK_FAILURE
        /// </summary>
	RESULT_NETWORK_FAILURE = 10006,
        /// <summary>
        /// RESULT_SEND_REQUEST_FAILED
        /// </summary>
	RESULT_SEND_REQUEST_FAILED = 10007,
        /// <summary>
        /// RESULT_INVALID_ROOM
        /// </summary>
	RESULT_INVALID_ROOM = 10008
}

/// <summary>
/// Real-time invitations are 0 and turn-based ones 1.
/// </summary>
public enum GP_InvitationType {
        /// <summary>
        /// INVITATION_TYPE_REAL_TIME
        /// </summary>
	INVITATION_TYPE_REAL_TIME = 0,
        /// <summary>
        /// INVITATION_TYPE_TURN_BASED
        /// </summary>
	INVITATION_TYPE_TURN_BASED = 1
}

/// <summary>
/// RECENTLY_UPDATED_FIRST is 0 and therefore the default order.
/// </summary>
public enum GP_QuestSortOrder {
        /// <summary>
        /// SORT_ORDER_RECENTLY_UPDATED_FIRST
        /// </summary>
	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,
        /// <summary>
        /// SORT_ORDER_ENDING_SOON_FIRST
        /// </summary>
	SORT_ORDER_ENDING_SOON_FIRST = 1
}

/// <summary>
/// States run from 1 to 6 with nothing at 0, so default(GP_QuestState) is not a named state.
/// </summary>
public enum GP_QuestState {
        /// <summary>
        /// STATE_UPCOMING
        /// </summary>
	STATE_UPCOMING = 1,
        /// <summary>
        /// STATE_OPEN
        /// </summary>
	STATE_OPEN = 2,
        /// <summary>
        /// STATE_ACCEPTED
        /// </summary>
	STATE_ACCEPTED = 3,
        /// <summary>
        /// STATE_COMPLETED
        /// </summary>
	STATE_COMPLETED = 4,
        /// <summary>
        /// STATE_EXPIRED
        /// </summary>
	STATE_EXPIRED = 5,
        /// <summary>
        /// STATE_FAILED
        /// </summary>
	STATE_FAILED = 6
}

/// <summary>
/// Values 1 to 6 carry the same numbers as the matching GP_QuestState members, so casting a state's
/// number gives the same-named selector; 101 and 102 have no state counterpart.
/// </summary>
public enum GP_QuestsSelect {
        /// <summary>
        /// SELECT_UPCOMING
        /// </summary>
	SELECT_UPCOMING = 1,
        /// <summary>
        /// SELECT_OPEN
        /// </summary>
	SELECT_OPEN = 2,
        /// <summary>
        /// SELECT_ACCEPTED
        /// </summary>
	SELECT_ACCEPTED = 3,
        /// <summary>
        /// SELECT_COMPLETED
        /// </summary>
	SELECT_COMPLETED = 4,
        /// <summary>
        /// SELECT_EXPIRED
        /// </summary>
	SELECT_EXPIRED = 5,
        /// <summary>
        /// SELECT_FAILED
        /// </summary>
	SELECT_FAILED = 6,
        /// <summary>
        /// SELECT_COMPLETED_UNCLAIMED
        /// </summary>
	SELECT_COMPLETED_UNCLAIMED = 101,
        /// <summary>
        /// SELECT_ENDING_SOON
        /// </summary>
	SELECT_ENDING_SOON = 102
}

/// <summary>
/// Same numbers as GP_RTM_PackageType, Reliable 0 and Unreliable 1, so converting one to the other
/// by number keeps the meaning.
/// </summary>
public enum GP_RTM_MessageType {
        /// <summary>
        /// Reliable
        /// </summary>
	Reliable = 0,
        /// <summary>
        /// Unreliable
        /// </summary>
	Unreliable = 1
}

/// <summary>
/// Upper-case twin of GP_RTM_MessageType with identical values.
/// </summary>
public enum GP_RTM_PackageType {
        /// <summary>
        /// RELIABLE
        /// </summary>
	RELIABLE = 0,
        /// <summary>
        /// UNRELIABLE
        /// </summary>
	UNRELIABLE = 1
}
