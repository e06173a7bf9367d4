using UnityEngine;



/// <summary>
/// Values match Android's Activity result codes, so a raw result code of -1 casts to RESULT_OK.
/// </summary>
public enum AdroidActivityResultCodes {
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1
		
}



/// <summary>
/// Yes is 0 and No is 1, so a default AN_Bool is Yes.
/// </summary>
public enum AN_Bool {
	Yes, 
	No
}

public enum AN_PushNotificationService {
	Google, 
	OneSignal,
	Parse
}

public enum AndroidDialogResult {
	YES, 
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}


public enum AndroidMonth {
	JANUARY,
	FEBRUARY,
	MARCH,
	APRIL,
	MAY,
	JUNE,
	JULY,
	AUGUST,
	SEPTEMBER,
	OCTOBER,
	NOVEMBER,
	DECEMBER
}


/// <summary>
/// GRANTED is 0 and DENIED is -1, matching Android's permission check results, so a raw int result
/// casts directly.
/// </summary>
public enum AN_PermissionState {
	PERMISSION_GRANTED,
	PERMISSION_DENIED = -1
}


/// <summary>
/// Values are the declaration order 0 to 9; reordering members changes what an int cast yields.
/// </summary>
public enum AN_LicenseRequestResult {
	RESULT_LICENSED,
	RESULT_RETRY,
	RESULT_NOT_LICENSED,
	ERROR_CHECK_IN_PROGRESS,
	ERROR_INVALID_PACKAGE_NAME,
	ERROR_INVALID_PUBLIC_KEY,
	ERROR_MISSING_PERMISSION,
	ERROR_NON_MATCHING_UID,
	ERROR_NOT_MARKET_MANAGED,
	ERROR_UNKNOWN
}

public enum AN_PlusBtnSize {
	SIZE_SMALL,
	SIZE_MEDIUM, 
	SIZE_TALL, 
	SIZE_STANDARD
}

public enum AN_PlusBtnAnnotation {
	ANNOTATION_NONE,
	ANNOTATION_BUBBLE, 
	ANNOTATION_INLINE
}

public enum AN_InAppType {
	Consumable,
	NonConsumable,
	Subscription
}

public enum AN_CameraCaptureType {
	Thumbnail,
	FullSizePhoto
}

public enum AndroidCameraImageFormat {
	JPG,
	PNG
}

public enum AN_SoomlaSocialProvider : int {
	FACEBOOK = 1,
	TWITTER	 = 2,
	GOOGLE = 3,
	INSTAGRAM = 4
}

public enum AN_SoomlaEventType : int {
	SOOMLA_EVENT_STARTED = 1,
	SOOMLA_EVENT_FINISHED = 2,
	SOOMLA_EVENT_CNACELED = 3,
	SOOMLA_EVENT_FAILED = 4
}


//GooglePlay

public enum GPLogLevel {
	VERBOSE,
	INFO,
	WARNING,
	ERROR
}

/// <summary>
/// Numbering starts at 1, so default(GADBannerSize) is 0 and names no size.
/// </summary>
public enum GADBannerSize {
	BANNER = 1,
	SMART_BANNER = 2,
	FULL_BANNER = 3,
	LEADERBOARD = 4,
	MEDIUM_RECTANGLE = 5
}


//GPGS Game Services
public enum GPConnectionState {
	STATE_UNCONFIGURED = 0,
	STATE_DISCONNECTED = 1,
	STATE_CONNECTING = 2,
	STATE_CONNECTED = 3,
}

/// <summary>
/// Listed out of numeric order; the explicit values carry the meaning, so ALL_TIME is 2 even though
/// it comes first.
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

public enum GPAchievementState {
	STATE_UNLOCKED = 0,
	STATE_REVEALED = 1,
	STATE_HIDDEN = 2
}

public enum GPAchievementType {
	TYPE_STANDARD = 0,
	TYPE_INCREMENTAL = 1,
}



/// <summary>
/// The first three values equal AdroidActivityResultCodes; the Games-specific codes start at 10001.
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
	RESULT_INVALID_ROOM = 10008
}

public enum GP_AppStateStatusCodes {
	//The operation was successful.
	STATUS_OK = 0,
	//An error internal to the service has occurred.
	STATUS_INTERNAL_ERROR = 1,
	//The local client failed to connect to the AppState service.
	STATUS_CLIENT_RECONNECT_REQUIRED = 2,
	//This status code is not currently used.
	STATUS_NETWORK_ERROR_STALE_DATA = 3,
	//The operation failed due to being offline.
	STATUS_NETWORK_ERROR_NO_DATA = 4,
	//The operation cannot complete while offline and will be saved on the local queue.
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
	//The operation failed to be serviced.
	STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
	//A developer error has occurred; check the logs for more information.
	STATUS_DEVELOPER_ERROR = 7,
	//The operation was interrupted and may, or may not, have succeeded.
	STATUS_INTERRUPTED = 14,
	//A timeout was encountered trying to service the operation .
	STATUS_TIMEOUT = 15,
	//Indicates an attempt to write data that was smaller than the data already stored by the server which is not allowed. 
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
	//Indicates an attempt to write data that was larger than the value allowed for a single key by the server.
	STATUS_WRITE_SIZE_EXCEEDED = 2001,
	//Indicates an attempt to write to a key that has not been created by the developer.
	STATUS_STATE_KEY_NOT_FOUND = 2002,
	//Indicates an attempt to create more keys than are allowed by the server.
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}

public enum GPGameRequestType
{
	TYPE_GIFT = 1,
	TYPE_WISH = 2
}

//Facebook
public enum FB_RequestActionType {
	Send, 
	AskFor, 
	Turn, 
	Undefined
}

public enum FB_HttpMethod {
	GET,
	POST,
	DELETE
}

public enum FB_ProfileImageSize {
	large, 
	normal,
	small,
	square
}

public enum FB_AppRequestState {
	Pending, 
	Deleted
}

/// <summary>
/// Female follows Male as 2, so default(FB_Gender) is 0 and names no member.
/// </summary>
public enum FB_Gender {
	Male = 1,
	Female
}

public enum FB_PermissionStatus {
	Granted,
	Declined
}

public enum GADInAppResolution {
	RESOLUTION_SUCCESS = 0,
	RESOLUTION_FAILURE = 1,
	RESOLUTION_INVALID_PRODUCT = 2,
	RESOLUTION_CANCELLED = 3,
}
