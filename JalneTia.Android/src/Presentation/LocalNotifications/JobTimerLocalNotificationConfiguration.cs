/*
 * Supplies the settings for job timer notifications: silent, ongoing so that a tap does not
 * dismiss them, and without vibration. They go on a channel separate from the default one, so the
 * two keep distinct settings.
 */
using Android.App;
using Android.Media;
using Android.Net;

namespace JalneTia.Presentation.LocalNotifications;

public class JobTimerLocalNotificationConfiguration : ILocalNotificationConfiguration
{
    public bool Silent => true;

    public bool Ongoing => true;

    public global::Android.Net.Uri? ChannelSound => RingtoneManager.GetDefaultUri(RingtoneType.Notification);

    public bool ChannelVibrate => false;

    public string ChannelId => "jobtimer_local_notification";

    public string ChannelName => AppStrings.JobTimerLocalNotificationChannelName;

    public string ChannelDescription => AppStrings.JobTimerLocalNotificationChannelDescription;
}
