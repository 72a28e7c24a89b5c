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

    // The names the Android head's views use; DateTimeHelper.Format says what each shows.
    Short,
    ShortDate,
    ShortDateText,
    DateShort,
    NoDayDate,
    Normal,
    MonthDayYear,
    DateLong,
    Full,
    DateWithWeekday,
    FullDateTime,
    DateWithWeekdayAndDefaultTime,
    ShortDateTime,
    DateWithTime,
    DateAndTimeToMinutes,
    TimeAndDateFormat,
    MediumMellatraDateTime,
    TimeDayMonthYear,
    TimeDayMonth,
    DateLongTime,
    DateTimeWord,
    Millisecond,
    TimeOfDay,
    TimeNoMinutes,
    HoursAndMinutes,
    TimeAgoString,
    RelativeVeryShort,
    SummaryDateShortRelativeFormat,
    LongDateCompactTimeRelative,
}
