namespace JalneTia;

/// <summary>
/// Orders the appointments the scheduler control shows.
/// </summary>
public static class AppointmentHelper
{
    /// <summary>
    /// The appointments by start time, and by end time where they start together. The order is
    /// read on each enumeration, so later changes to the source still show; a null source stays
    /// null.
    /// </summary>
    public static System.Collections.IEnumerable SortAppointmentItems(System.Collections.IEnumerable appointments)
    {
        return appointments?.Cast<IAppointment>().OrderBy(a => a.StartTime).ThenBy(a => a.EndTime);
    }
}
