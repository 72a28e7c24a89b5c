/*
 * Static helpers for an opened push notification: an exact, case-sensitive check for the
 * activation type, and an analytics event that records which notification was opened.
 */
namespace JalneTia
{
    public class NotificationProcessor
    {
        public static bool IsActivationNotification(string notificationType)
        {
            return NotificationPayloadConstant.Activation == notificationType;
        }

        public static void SendOpenNotificationAnalyticsEvent(string notificationType, int notificationSubType)
        {
            ServiceManager.Current.AnalyticsService.SendEvent("PushNotification", "OpenNotification", notificationType, notificationSubType);
        }
    }
}
