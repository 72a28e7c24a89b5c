/*
 * French formatter with 24-hour patterns, so Use24Hour is true. French day and month names come
 * out lower case, and the base class capitalizes a leading one, such as "Lundi".
 */
using System.Globalization;

namespace JalneTia;

public class DateTimeFormatterFr : BaseDateTimeFormatter
{
    // https://stackoverflow.com/a/2112840
    protected override CultureInfo CurrentCulture => CultureInfo.GetCultureInfo("fr");

    /// <summary>
    /// At 9:05 "HH:mm" gives "09:05", with the hour padded to two digits.
    /// </summary>
    protected override string ShortTimeFormat => "HH:mm";
    // ReSharper disable StringLiteralTypo
    protected override string LongDayFormat => "dddd";
    protected override string LongDayTimeFormat => "dddd HH:mm";
    protected override string ShortDayFormat => "ddd";
    protected override string ShortDayTimeFormat => "ddd HH:mm";
    protected override string LongMonthFormat => "MMMM";
    protected override string MonthYearFormat => "MMMM yyyy";
    protected override string ShortDayOfMonthFormat => "ddd dd";
    protected override string ShortDayOfMonthTimeFormat => "ddd dd HH:mm";
    protected override string ShortDateFormat => "dd MMM yyyy";
    protected override string ShortDateTimeFormat => "dd MMM yyyy HH:mm";
    protected override string LongDateFormat => "dd MMMM yyyy";
    protected override string LongDateTimeFormat => "dd MMMM yyyy HH:mm";
    protected override string FullDateFormat => "dddd dd MMM yyyy";
    protected override string FullDateTimeFormat => "dddd dd MMM yyyy HH:mm";
    /// <summary>
    /// The pattern is an unpadded hour, a thin space, then a literal h escaped by the backslash. At
    /// 14:00 this gives "14 h", which lower-casing and capitalization leave unchanged.
    /// </summary>
    protected override string SchedulerHourLabelFormat => "H\u2009\\h";
    public override bool Use24Hour => true;
    // ReSharper restore StringLiteralTypo
}
