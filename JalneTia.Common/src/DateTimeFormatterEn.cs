/*
 * English formatter with 12-hour patterns and an AM/PM designator, so Use24Hour is false; the base
 * class capitalizes each result's first character.
 */
using System.Globalization;

namespace JalneTia;

public class DateTimeFormatterEn : BaseDateTimeFormatter
{
    // https://stackoverflow.com/a/2112840
    protected override CultureInfo CurrentCulture => CultureInfo.GetCultureInfo("en");

    /// <summary>
    /// At 14:05 "h:mm tt" gives "2:05 PM"; the hour is not zero-padded.
    /// </summary>
    protected override string ShortTimeFormat => "h:mm tt";
    // ReSharper disable StringLiteralTypo
    protected override string LongDayFormat => "dddd";
    protected override string LongDayTimeFormat => "dddd h:mm tt";
    protected override string ShortDayFormat => "ddd";
    protected override string ShortDayTimeFormat => "ddd h:mm tt";
    protected override string LongMonthFormat => "MMMM";
    protected override string MonthYearFormat => "MMMM yyyy";
    protected override string ShortDayOfMonthFormat => "ddd dd";
    protected override string ShortDayOfMonthTimeFormat => "ddd dd h:mm tt";
    protected override string ShortDateFormat => "dd MMM yyyy";
    protected override string ShortDateTimeFormat => "dd MMM yyyy h:mm tt";
    protected override string LongDateFormat => "dd MMMM yyyy";
    protected override string LongDateTimeFormat => "dd MMMM yyyy h:mm tt";
    protected override string FullDateFormat => "dddd dd MMM yyyy";
    protected override string FullDateTimeFormat => "dddd dd MMM yyyy h:mm tt";
    /// <summary>
    /// At 14:00 this gives "2PM", which the base class lower-cases to "2pm".
    /// </summary>
    protected override string SchedulerHourLabelFormat => "htt";
    public override bool Use24Hour => false;
    // ReSharper restore StringLiteralTypo
}
