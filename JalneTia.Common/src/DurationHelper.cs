namespace JalneTia;

/// <summary>
/// Shows a number of hours as hours and minutes, such as 1.5 as "1:30".
/// </summary>
public static class DurationHelper
{
    /// <summary>
    /// Rounds to the nearest minute; a negative duration keeps its sign.
    /// </summary>
    public static string TotalHoursToHoursAndMinutesText(double totalHours)
    {
        var totalMinutes = (long)Math.Round(Math.Abs(totalHours) * 60);
        return $"{(totalHours < 0 ? "-" : "")}{totalMinutes / 60}:{totalMinutes % 60:00}";
    }

    /// <summary>
    /// The hours-and-minutes text of a duration for pickers, such as 0.25 as "0:15".
    /// </summary>
    public static string TotalHoursToHoursAndMinutesDescription(this double totalHours) => TotalHoursToHoursAndMinutesText(totalHours);
}
