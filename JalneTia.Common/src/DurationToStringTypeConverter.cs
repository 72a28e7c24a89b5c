namespace JalneTia;

/// <summary>
/// Shows a number of hours as hours and minutes: 1.5 becomes "1:30".
/// </summary>
public class DurationToStringTypeConverter : ITypeConverter
{
    public object Convert(object value) => value is null ? "" : DurationHelper.TotalHoursToHoursAndMinutesText(System.Convert.ToDouble(value));

    public object ConvertBack(object value) => throw new NotSupportedException();
}
