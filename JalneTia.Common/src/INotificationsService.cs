/*
 * Registers for notifications, clears the badge, and reports whether notifications are allowed.
 */
namespace JalneTia
{
    public interface INotificationsService
    {
        void RegisterForNotifications();
        void ClearNotificationBadge();
        bool IsNotificationAllowed();
    }
}
