/*
 * Starts a job timer notification from job details and a start time, and stops it by job id.
 */
using System;

namespace Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;

public interface IJobTimerLocalNotificationService
{
    void StartTimer(Guid jobId, string jobNumber, string customerName, DateTime start);

    void StopTimer(Guid jobId);
}
