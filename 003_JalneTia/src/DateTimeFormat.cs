namespace JalneTia;

/// <summary>
/// Common configurations for how DateTimes should be formatted.
/// </summary>
public enum DateTimeFormat
{
    /// <summary>
    /// Values follow declaration order. Inserting a member shifts every later value.
    /// </summary>
    Date,

    /// <summary>
    /// Time within one day (eg. 13:50)
    /// </summary>
    Time,

    DateTime,

    LongDate,
    LongDateTime,
    RelativeDate,
    RelativeLongDate,
    RelativeDateTime,
    Duration,
    RelativeDateTimeAgo,
    MonthYear,
}
