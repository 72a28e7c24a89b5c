using Android.Net;
using Uri = Android.Net.Uri;

namespace JalneTia.Presentation.LocalNotifications
{
    /// <summary>
    /// Local notification configuration.
    /// </summary>
    public interface ILocalNotificationConfiguration
    {
        /// <summary>
        /// Determine whether the notification should make any noise or vibration.
        /// </summary>
        bool Silent { get; }

        /// <summary>
        /// Determine if the notification is ongoing or continual.
        /// </summary>
        bool Ongoing { get; }

        /// <summary>
        /// Sound to play when the notification is shown.
        /// </summary>
        Uri ChannelSound { get; }

        /// <summary>
        /// Determines whether this channel should vibrate when its notifications are displayed.
        /// </summary>
        bool ChannelVibrate { get; }

        /// <summary>
        /// Local notification channel id.
        /// </summary>
        string ChannelId { get; }

        /// <summary>
        /// Local notification channel name.
        /// </summary>
        string ChannelName { get; }

        /// <summary>
        /// Local notification channel description.
        /// </summary>
        string ChannelDescription { get; }
    }
}
