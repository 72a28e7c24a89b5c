/*
 * Maps each job service report status to the badge colour and label used to show it.
 */
using System.Collections.Generic;
using JalneTia;

namespace JalneTia;

public class DefaultJobServiceReportIds
{
    public DefaultJobServiceReportIds()
    {
    }

    /// <summary>
    /// The table is static and shared. Indexing it with a status that has no entry throws
    /// KeyNotFoundException, so a new status value needs a row here.
    /// </summary>
    public static Dictionary<JobServiceReportStatus, StatusBadgeProperties> StatusBadges { get; } = new()
    {
        { JobServiceReportStatus.Draft, new StatusBadgeProperties(StyleHelper.Spark, AppStrings.Draft) },
        { JobServiceReportStatus.AwaitingAcceptance, new StatusBadgeProperties(StyleHelper.Blue, AppStrings.JobServiceReportAwaitingAcceptance) },
        { JobServiceReportStatus.Accepted, new StatusBadgeProperties(StyleHelper.LunchBox, AppStrings.JobServiceReportAccepted) },
        { JobServiceReportStatus.Declined, new StatusBadgeProperties(StyleHelper.Laser, AppStrings.JobServiceReportDeclined) },
        { JobServiceReportStatus.Cancelled, new StatusBadgeProperties(StyleHelper.Soap, AppStrings.JobServiceReportCancelled) }
    };
}
