/*
 * Describes an optional date span and renders it as display text. Either end may be null, and the
 * text changes with which ends are set.
 */
using System;

namespace JalneTia;

public class DateRange
{
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }

    /// <summary>
    /// Both properties are nullable, so default here means null. The range is empty only when
    /// neither end is set.
    /// </summary>
    public bool IsEmpty => DateFrom == default && DateTo == default;

    /// <summary>
    /// Each call builds a new range from GetToday to one day later; Tomorrow is shifted by one more
    /// day.
    /// </summary>
    public static DateRange Today => new DateRange { DateFrom = AppContext.Current.GetToday(), DateTo = AppContext.Current.GetToday().AddDays(1) };
    public static DateRange Tomorrow => new DateRange { DateFrom = AppContext.Current.GetToday().AddDays(1), DateTo = AppContext.Current.GetToday().AddDays(2) };

    /// <summary>
    /// Output shapes: start only gives "From X", end only gives "UpTo Y", both give "X - Y", and
    /// neither gives an empty string.
    /// </summary>
    public override string ToString()
    {
        var sb = new System.Text.StringBuilder();
        if (DateFrom != default)
        {
            if (DateTo == default)
                sb.Append(AppStrings.From + " ");
            sb.Append(DateTimeHelper.FormatDate(DateFrom.Value));
        }
        if (DateTo != default)
        {
            if (DateFrom == default)
                sb.Append(AppStrings.UpTo + " ");
            else
                sb.Append(" - ");
            sb.Append(DateTimeHelper.FormatDate(DateTo.Value));
        }
        return sb.ToString();
    }
}
