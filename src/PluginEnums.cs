/// <summary>
/// Integer enums for ad, social, Android and game-services calls. Every member has an explicit
/// value, so converting between these types and plain ints depends only on those numbers, not on
/// declaration order.
/// </summary>
public enum AdroidActivityResultCodes
{
    /// <summary>
    /// These values match the Android Activity result constants, where success is -1 and
    /// cancellation is 0.
    /// </summary>
    RESULT_OK = -1,
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1,
}

public enum AndroidMonth
{
    /// <summary>
    /// Months are zero-based as in java.util.Calendar; VGLib passes one of them to SetBirthday.
    /// </summary>
    JANUARY = 0,
    FEBRUARY = 1,
    MARCH = 2,
    APRIL = 3,
    MAY = 4,
    JUNE = 5,
    JULY = 6,
    AUGUST = 7,
    SEPTEMBER = 8,
    OCTOBER = 9,
    NOVEMBER = 10,
    DECEMBER = 11,
}

public enum FBAppRequestActionType
{
    Send = 0,
    AskFor = 1,
    Turn = 2,
    Undefined = 3,
}

public enum FBAppRequestState
{
    Pending = 0,
    Deleted = 1,
}

public enum FacebookProfileImageSize
{
    large = 0,
    normal = 1,
    small = 2,
    square = 3,
}

public enum GADBannerSize
{
    /// <summary>
    /// Numbering starts at 1, so default(GADBannerSize), which is 0, names no member; VGLib sets
    /// its field to BANNER explicitly.
    /// </summary>
    BANNER = 1,
    SMART_BANNER = 2,
    FULL_BANNER = 3,
    LEADERBOARD = 4,
    MEDIUM_RECTANGLE = 5,
}

public enum GADInAppResolution
{
    RESOLUTION_SUCCESS = 0,
    RESOLUTION_FAILURE = 1,
    RESOLUTION_INVALID_PRODUCT = 2,
    RESOLUTION_CANCELLED = 3,
}

public enum GPAchievementState
{
    STATE_UNLOCKED = 0,
    STATE_REVEALED = 1,
    STATE_HIDDEN = 2,
}

public enum GPAchievementType
{
    TYPE_STANDARD = 0,
    TYPE_INCREMENTAL = 1,
}

public enum GPBoardTimeSpan
{
    /// <summary>
    /// Declared in reverse order, but TODAY is 0 and ALL_TIME is 2.
    /// </summary>
    ALL_TIME = 2,
    WEEK = 1,
    TODAY = 0,
}

public enum GPCollectionType
{
    GLOBAL = 0,
    FRIENDS = 1,
}

public enum GPConnectionState
{
    STATE_UNCONFIGURED = 0,
    STATE_DISCONNECTED = 1,
    STATE_CONNECTING = 2,
    STATE_CONNECTED = 3,
}

public enum GPGameRequestType
{
    TYPE_GIFT = 1,
    TYPE_WISH = 2,
}

public enum GPLogLevel
{
    VERBOSE = 0,
    INFO = 1,
    WARNING = 2,
    ERROR = 3,
}

public enum GP_AppStateStatusCodes
{
    STATUS_OK = 0,
    STATUS_INTERNAL_ERROR = 1,
    STATUS_CLIENT_RECONNECT_REQUIRED = 2,
    STATUS_NETWORK_ERROR_STALE_DATA = 3,
    STATUS_NETWORK_ERROR_NO_DATA = 4,
    STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
    STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
    STATUS_DEVELOPER_ERROR = 7,
    /// <summary>
    /// No member here has a value from 8 to 13, and the write-related codes start at 2000.
    /// </summary>
    STATUS_INTERRUPTED = 14,
    STATUS_TIMEOUT = 15,
    STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
    STATUS_WRITE_SIZE_EXCEEDED = 2001,
    STATUS_STATE_KEY_NOT_FOUND = 2002,
    STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003,
}
