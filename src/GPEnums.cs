/// <summary>
/// Defines value sets for achievements, leaderboard spans, connection and status codes, game
/// requests, log levels, invitations, quests, real-time rooms and turn-based matches, plus gender
/// and purchase state. None of them carries behavior; each member has an explicit number. Several
/// sets skip zero, run backwards or leave gaps, so code that casts a raw integer to one of these
/// types only gets a named member when the number matches exactly.
/// </summary>
public enum GPAchievementState {
	STATE_UNLOCKED = 0,
	STATE_REVEALED = 1,
	STATE_HIDDEN = 2,
}

public enum GPAchievementType {
	TYPE_STANDARD = 0,
	TYPE_INCREMENTAL = 1,
}

/// <summary>
/// Declared in descending order, yet default(GPBoardTimeSpan) is TODAY because TODAY is 0.
/// </summary>
public enum GPBoardTimeSpan {
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0,
}

public enum GPCollectionType {
	GLOBAL = 0,
	FRIENDS = 1,
}

public enum GPConnectionState {
	STATE_UNCONFIGURED = 0,
	STATE_DISCONNECTED = 1,
	STATE_CONNECTING = 2,
	STATE_CONNECTED = 3,
}

/// <summary>
/// Starts at 1, so the default value 0 matches no named request type.
/// </summary>
public enum GPGameRequestType {
	TYPE_GIFT = 1,
	TYPE_WISH = 2,
}

public enum GPLogLevel {
	VERBOSE = 0,
	INFO = 1,
	WARNING = 2,
	ERROR = 3,
}

/// <summary>
/// Codes jump from 7 to 14 and then to the 2000 range; values in the gaps cast to unnamed members.
/// </summary>
public enum GP_AppStateStatusCodes {
	STATUS_OK = 0,
	STATUS_INTERNAL_ERROR = 1,
	STATUS_CLIENT_RECONNECT_REQUIRED = 2,
	STATUS_NETWORK_ERROR_STALE_DATA = 3,
	STATUS_NETWORK_ERROR_NO_DATA = 4,
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
	STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
	STATUS_DEVELOPER_ERROR = 7,
	STATUS_INTERRUPTED = 14,
	STATUS_TIMEOUT = 15,
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
	STATUS_WRITE_SIZE_EXCEEDED = 2001,
	STATUS_STATE_KEY_NOT_FOUND = 2002,
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003,
}

/// <summary>
/// RESULT_OK is -1, so the zero default is RESULT_CANCELED, not success.
/// </summary>
public enum GP_GamesActivityResultCodes {
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1,
	RESULT_RECONNECT_REQUIRED = 10001,
	RESULT_SIGN_IN_FAILED = 10002,
	RESULT_LICENSE_FAILED = 10003,
	RESULT_APP_MISCONFIGURED = 10004,
	RESULT_LEFT_ROOM = 10005,
	RESULT_NETWORK_FAILURE = 10006,
	RESULT_SEND_REQUEST_FAILED = 10007,
	RESULT_INVALID_ROOM = 10008,
}

public enum GP_InvitationType {
	INVITATION_TYPE_REAL_TIME = 0,
	INVITATION_TYPE_TURN_BASED = 1,
}

public enum GP_QuestSortOrder {
	SORT_ORDER_RECENTLY_UPDATED_FIRST = 0,
	SORT_ORDER_ENDING_SOON_FIRST = 1,
}

public enum GP_QuestState {
	STATE_UPCOMING = 1,
	STATE_OPEN = 2,
	STATE_ACCEPTED = 3,
	STATE_COMPLETED = 4,
	STATE_EXPIRED = 5,
	STATE_FAILED = 6,
}

/// <summary>
/// Same numbers as GP_RTM_PackageType, so casting between the two keeps Reliable matched with
/// RELIABLE.
/// </summary>
public enum GP_RTM_MessageType {
	Reliable = 0,
	Unreliable = 1,
}

public enum GP_RTM_PackageType {
	RELIABLE = 0,
	UNRELIABLE = 1,
}

public enum GP_RTM_ParticipantStatus {
	STATUS_NOT_INVITED_YET = 0,
	STATUS_INVITED = 1,
	STATUS_JOINED = 2,
	STATUS_DECLINED = 3,
	STATUS_LEFT = 4,
	STATUS_FINISHED = 5,
	STATUS_UNRESPONSIVE = 6,
}

/// <summary>
/// The -1 default sits below the first real status, 0 for inviting.
/// </summary>
public enum GP_RTM_RoomStatus {
	ROOM_VARIANT_DEFAULT = -1,
	ROOM_STATUS_INVITING = 0,
	ROOM_STATUS_AUTO_MATCHING = 1,
	ROOM_STATUS_CONNECTING = 2,
	ROOM_STATUS_ACTIVE = 3,
}

public enum GP_TBM_MatchStatus {
	MATCH_STATUS_AUTO_MATCHING = 0,
	MATCH_STATUS_ACTIVE = 1,
	MATCH_STATUS_COMPLETE = 2,
	MATCH_STATUS_EXPIRED = 3,
	MATCH_STATUS_CANCELED = 4,
}

public enum GP_TBM_MatchTurnStatus {
	MATCH_TURN_STATUS_INVITED = 0,
	MATCH_TURN_STATUS_MY_TURN = 1,
	MATCH_TURN_STATUS_THEIR_TURN = 2,
	MATCH_TURN_STATUS_COMPLETE = 3,
}

public enum GP_TBM_MatchesSortOrder {
	SORT_ORDER_MOST_RECENT_FIRST = 0,
	SORT_ORDER_SOCIAL_AGGREGATION = 1,
}

public enum GoogleGender {
	Unknown = 0,
	Male = 1,
	Female = 2,
}

public enum GooglePurchaseState {
	PURCHASED = 0,
	CANCELED = 1,
	REFUNDED = 2,
}
