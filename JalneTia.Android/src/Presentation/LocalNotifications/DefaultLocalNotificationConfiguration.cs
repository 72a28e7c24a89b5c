/*
 * Supplies the settings for ordinary local notifications: audible, vibrating, dismissed on tap,
 * and posted on their own channel. LocalNotificationService reads these values when it builds the
 * channel and each notification.
 */
using Android.App;
using Android.Media;
using Android.Net;

namespace JalneTia.Presentation.LocalNotifications;

public class DefaultLocalNotificationConfiguration : ILocalNotificationConfiguration
{
    public bool Silent => false;

    public bool Ongoing => false;

    public global::Android.Net.Uri? ChannelSound => RingtoneManager.GetDefaultUri(RingtoneType.Notification);

    public bool ChannelVibrate => true;

    public string ChannelId => "default_local_notification";

    public string ChannelName => AppStrings.DefaultLocalNotificationChannelName;

    public string ChannelDescription => AppStrings.DefaultLocalNotificationChannelDescription;
}
