/*
 * Maps a ScheduleItemStatus value to its localized caption through the one-way ITypeConverter
 * interface; ConvertBack always throws.
 */
namespace JalneTia;

/// <summary>
/// The caption of an appointment's status; an unconfirmed appointment reads as pending.
/// </summary>
public class AppointmentStatusToStringConverter : ITypeConverter
{
    public object Convert(object value)
    {
        switch (value)
        {
            case ScheduleItemStatus.Accepted:
                return AppStrings.Accepted;
            case ScheduleItemStatus.Unconfirmed:
                return AppStrings.Pending;
            case ScheduleItemStatus.Declined:
                return AppStrings.Declined;
            case ScheduleItemStatus.Cancelled:
                return AppStrings.Cancelled;
            // Null, a status not listed above, or a value of another type all give an empty
            // string.
            default:
                return string.Empty;
        }
    }

    public object ConvertBack(object value) => throw new NotSupportedException();
}
