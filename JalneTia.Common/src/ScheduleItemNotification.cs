/*
 * Push notification about one schedule item. The base class takes the alert text, and the
 * constructor fixes the job id, the schedule item id and the appointment's start and end. These
 * have private setters, so they stay as constructed; NotificationTypes lists the four payload
 * types this class carries.
 */
using System;

namespace JalneTia;

public class ScheduleItemNotification : MellatraNotification
{
    /// <summary>
    /// The notification types that carry a schedule item.
    /// </summary>
    public static readonly string[] NotificationTypes =
    {
        NotificationPayloadConstant.ScheduleItemAssigned,
        NotificationPayloadConstant.ScheduleItemChanged,
        NotificationPayloadConstant.ScheduleItemUpdated,
        NotificationPayloadConstant.ScheduleItemCancelled
    };

    public Guid JobId { get; private set; }
    public Guid ScheduleItemId { get; private set; }
    public DateTime StartTime { get; private set; }
    public DateTime EndTime { get; private set; }

    public ScheduleItemNotification(string alert, Guid jobId, Guid scheduleItemId, DateTime startTime, DateTime endTime)
        : base(alert)
    {
        JobId = jobId;
        ScheduleItemId = scheduleItemId;
        StartTime = startTime;
        EndTime = endTime;
    }
}
