/// <summary>
/// Android integration enums for license-check results, camera capture, plus-button size and
/// annotation, activity results, dialog outcomes and months. License results run from 0 to 9, with
/// 0 meaning licensed, 1 retry and 2 not licensed, and 3 to 9 naming error cases.
/// </summary>
public enum AN_LicenseRequestResult {
        /// <summary>
        /// RESULT_LICENSED
        /// </summary>
	RESULT_LICENSED = 0,
        /// <summary>
        /// RESULT_RETRY
        /// </summary>
	RESULT_RETRY = 1,
        /// <summary>
        /// RESULT_NOT_LICENSED
        /// </summary>
	RESULT_NOT_LICENSED = 2,
        /// <summary>
        /// ERROR_CHECK_IN_PROGRESS
        /// </summary>
	ERROR_CHECK_IN_PROGRESS = 3,
        /// <summary>
        /// ERROR_INVALID_PACKAGE_NAME
        /// </summary>
	ERROR_INVALID_PACKAGE_NAME = 4,
        /// <summary>
        /// ERROR_INVALID_PUBLIC_KEY
        /// </summary>
	ERROR_INVALID_PUBLIC_KEY = 5,
        /// <summary>
        /// ERROR_MISSING_PERMISSION
        /// </summary>
	ERROR_MISSING_PERMISSION = 6,
        /// <summary>
        /// ERROR_NON_MATCHING_UID
        /// </summary>
	ERROR_NON_MATCHING_UID = 7,
        /// <summary>
        /// ERROR_NOT_MARKET_MANAGED
        /// </summary>
	ERROR_NOT_MARKET_MANAGED = 8,
        /// <summary>
        /// ERROR_UNKNOWN
        /// </summary>
	ERROR_UNKNOWN = 9
}

/// <summary>
/// Members take implicit values, Thumbnail 0 and FullSizePhoto 1, so reordering them changes their
/// numbers.
/// </summary>
public enum AN_CameraCaptureType {
        /// <summary>
        /// Default thumbnail request. 
        /// </summary>
	Thumbnail,
        /// <summary>
        /// Capture photo in mediaStore and return uri in ActivityResult.Data. 
        /// </summary>
	FullSizePhoto
}

public enum AN_PlusBtnSize {
	SIZE_SMALL = 0,
	SIZE_MEDIUM = 1,
	SIZE_TALL = 2,
	SIZE_STANDARD = 3,
}

public enum AN_PlusBtnAnnotation {
	ANNOTATION_NONE = 0,
	ANNOTATION_BUBBLE = 1,
	ANNOTATION_INLINE = 2,
}

/// <summary>
/// RESULT_OK is -1, so 0, the default integer, maps to RESULT_CANCELED.
/// </summary>
public enum AdroidActivityResultCodes {
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1,
}

public enum AndroidDialogResult {
	YES = 0,
	NO = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4,
	CLOSED = 5,
}

/// <summary>
/// Months are zero-based: JANUARY is 0, so month number 12 is DECEMBER at 11.
/// </summary>
public enum AndroidMonth {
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
