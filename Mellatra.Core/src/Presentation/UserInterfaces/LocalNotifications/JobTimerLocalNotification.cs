/*
 * Pairs a local notification with the job identifier, job number and customer name it concerns.
 */
using System;

namespace Mellatra.Core.Presentation.UserInterfaces.LocalNotifications
{
    public class JobTimerLocalNotification
    {
        public LocalNotification LocalNotification { get; set; }

        public Guid JobId { get; set; }
        public string JobNumber { get; set; }
        public string CustomerName { get; set; }
    }
}
