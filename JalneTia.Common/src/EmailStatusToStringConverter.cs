using System.Globalization;

namespace JalneTia;

/// <summary>
/// Turns the last email event of a document (an EntityEventType value) into its sent status text:
/// sent, viewed or failed. No status, or an event that is no email outcome, gives an empty string.
/// </summary>
public class EmailStatusToStringConverter : ITypeConverter, IValueConverter
{
    public object Convert(object value)
    {
        if (value is null)
        {
            return string.Empty;
        }

        switch ((EntityEventType)System.Convert.ToInt32(value))
        {
            case EntityEventType.EmailSent:
            case EntityEventType.EmailDelivered:
                return AppStrings.EmailStatusSent;
            case EntityEventType.EmailOpened:
            case EntityEventType.ViewedOnlineByUser:
                return AppStrings.EmailStatusViewed;
            case EntityEventType.EmailFailed:
            case EntityEventType.EmailMarkedAsSpam:
                return AppStrings.EmailStatusFailed;
            default:
                return string.Empty;
        }
    }

    public object ConvertBack(object value)
    {
        throw new NotSupportedException();
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => Convert(value);

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
}
