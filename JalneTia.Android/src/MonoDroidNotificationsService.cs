/*
 * Registers for push notifications through a helper and uses the static MainActivity instance to
 * clear the launcher badge and check notification permission.
 */
using Android.App;
using Android.Content;
using AndroidX.Core.App;
using ME.Leolin.Shortcutbadger;

namespace JalneTia
{
    public class MonoDroidNotificationsService : INotificationsService
    {
        private NotificationHelper _notificationHelper;

        public MonoDroidNotificationsService(Context context)
        {
            _notificationHelper = new NotificationHelper(context);
        }

        public void RegisterForNotifications()
        {
            _notificationHelper.RegisterForNotifications();
        }

        public void ClearNotificationBadge()
        {
            // With no activity instance yet, the badge is left unchanged.
            if (MainActivity.Instance != null)
            {
                ShortcutBadger.RemoveCount(MainActivity.Instance);
            }
        }

        public bool IsNotificationAllowed()
        {
            // Asks the system whether notifications are enabled for this app, using the current
            // activity as context.
            return NotificationManagerCompat.From(MainActivity.Instance).AreNotificationsEnabled();
        }
    }
}
