/*
 * Turns DateTime values into display strings, using a culture and custom format patterns that each
 * subclass supplies. Each public method pairs one pattern with CurrentCulture. All of them except
 * ToShortTime then pass the result through ToSentenceCase, which capitalizes only the first
 * character. Use24Hour is exposed to callers and plays no part in the formatting here.
 */
using System;
using System.Globalization;

namespace JalneTia;

public abstract class BaseDateTimeFormatter
{
    /// <summary>
    /// Every pattern is a .NET custom date-time format string, read again on each call, so a
    /// subclass can compute it.
    /// </summary>
    protected abstract CultureInfo CurrentCulture { get; }
    protected abstract string ShortTimeFormat { get; }
    protected abstract string LongDayFormat { get; }
    protected abstract string LongDayTimeFormat { get; }
    protected abstract string ShortDayFormat { get; }
    protected abstract string ShortDayTimeFormat { get; }
    protected abstract string LongMonthFormat { get; }
    protected abstract string MonthYearFormat { get; }
    protected abstract string ShortDayOfMonthFormat { get; }
    protected abstract string ShortDayOfMonthTimeFormat { get; }
    protected abstract string ShortDateFormat { get; }
    protected abstract string ShortDateTimeFormat { get; }
    protected abstract string LongDateFormat { get; }
    protected abstract string LongDateTimeFormat { get; }
    protected abstract string FullDateFormat { get; }
    protected abstract string FullDateTimeFormat { get; }
    protected abstract string SchedulerHourLabelFormat { get; }
    public abstract bool Use24Hour { get; }
    
    /// <summary>
    /// This is the one formatter that skips ToSentenceCase, so the time text is returned exactly as
    /// the culture produces it.
    /// </summary>
    public string ToShortTime(DateTime dateTime) => dateTime.ToString(ShortTimeFormat, CurrentCulture);
    public string ToLongDay(DateTime dateTime) => ToSentenceCase(dateTime.ToString(LongDayFormat, CurrentCulture));
    public string ToLongDayTime(DateTime dateTime) => ToSentenceCase(dateTime.ToString(LongDayTimeFormat, CurrentCulture));
    public string ToShortDay(DateTime dateTime) => ToSentenceCase(dateTime.ToString(ShortDayFormat, CurrentCulture));
    public string ToShortDayTime(DateTime dateTime) => ToSentenceCase(dateTime.ToString(ShortDayTimeFormat, CurrentCulture));
    public string ToLongMonth(DateTime dateTime) => ToSentenceCase(dateTime.ToString(LongMonthFormat, CurrentCulture));
    public string ToMonthYear(DateTime dateTime) => ToSentenceCase(dateTime.ToString(MonthYearFormat, CurrentCulture));
    public string ToShortDayOfMonth(DateTime dateTime) => ToSentenceCase(dateTime.ToString(ShortDayOfMonthFormat, CurrentCulture));
    public string ToShortDayOfMonthTime(DateTime dateTime) => ToSentenceCase(dateTime.ToString(ShortDayOfMonthTimeFormat, CurrentCulture));
    public string ToShortDate(DateTime dateTime) => ToSentenceCase(dateTime.ToString(ShortDateFormat, CurrentCulture));
    public string ToShortDateTime(DateTime dateTime) => ToSentenceCase(dateTime.ToString(ShortDateTimeFormat, CurrentCulture));
    public string ToLongDate(DateTime dateTime) => ToSentenceCase(dateTime.ToString(LongDateFormat, CurrentCulture));
    public string ToLongDateTime(DateTime dateTime) => ToSentenceCase(dateTime.ToString(LongDateTimeFormat, CurrentCulture));
    public string ToFullDate(DateTime dateTime) => ToSentenceCase(dateTime.ToString(FullDateFormat, CurrentCulture));
    public string ToFullDateTime(DateTime dateTime) => ToSentenceCase(dateTime.ToString(FullDateTimeFormat, CurrentCulture));
    /// <summary>
    /// The result is lower-cased before capitalizing, so only its first character can be upper
    /// case. For example, the English pattern "htt" at 14:00 gives "2PM", then "2pm", and the
    /// leading digit is unchanged.
    /// </summary>
    public string ToSchedulerHourLabel(DateTime dateTime) => ToSentenceCase(dateTime.ToString(SchedulerHourLabelFormat, CurrentCulture).ToLower());
    
    /// <summary>
    /// Upper-cases the first character with the current culture and keeps the rest as is, so
    /// "lundi" becomes "Lundi". An empty string throws at index 0.
    /// </summary>
    private static string ToSentenceCase(string formattedString)
    {
        var firstLetter = formattedString[0].ToString().ToUpper();
        return firstLetter + formattedString[1..];
    }
}
