/*
 * Maps a JobServiceReportStatus to its badge properties from
 * DefaultJobServiceReportIds.StatusBadges. A null value gives an empty string, and a status
 * missing from that table gives null.
 */
using System;
using Microsoft.Maui.Graphics;

namespace JalneTia;

public class JobServiceReportStatusToStringConverter : ITypeConverter
{
    public object Convert(object value)
    {
        if (value == null)
        {
            return string.Empty;
        }

        // A value that is not a JobServiceReportStatus fails this cast.
        var status = (JobServiceReportStatus)value;
        DefaultJobServiceReportIds.StatusBadges.TryGetValue(status, out StatusBadgeProperties statusBadge);
        return statusBadge;
    }

    public object ConvertBack(object value)
    {
        throw new NotSupportedException();
    }
}
