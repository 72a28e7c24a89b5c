/*
 * Builds and posts push notifications and registers the device for them. ShowNotification creates
 * the channel if needed, builds the notification with an intent back to MainActivity, and posts it
 * under a fresh id. Any failure while building is logged and reported, and then nothing is posted.
 * Registration hands the first refreshed token to the main view model. Android calls take their
 * context from GetContextForNotification, which falls back to the application context and then
 * MainActivity.Instance when none was given.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.Util;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using ME.Leolin.Shortcutbadger;

namespace JalneTia;

public class NotificationHelper
{
    /// <summary>
    /// Channel ids; the job and enquiry channels get their own name, description and sound.
    /// </summary>
    public const string DefaultChannelId = "default_notification";
    public const string JobChannelId = "job_notification";
    public const string EnquiryChannelId = "enquiry_notification";

    public const string DefaultNotificationType = "default";
    public const string JobNotificationType = "job";
    public const string EnquiryNotificationType = "enquiry";
    public const string AppointmentNotificationType = "ScheduleItem";
    public const string TaskItemNotificationType = "TaskItem";

    private readonly Context _context;

    public NotificationHelper(Context context)
    {
        _context = context;
    }


    public void RegisterForNotifications()
    {
        NotificationRegistrationService.Register(GetContextForNotification());
        // Subscribed after Register. The handler removes itself on its first call, so one token
        // per registration reaches HandleRegistration.
        NotificationRegistrationService.TokenRefreshed += OnTokenRefereshed;
    }


    private Context GetContextForNotification()
    {
        return _context ?? Android.App.Application.Context ?? MainActivity.Instance;
    }


    private void OnTokenRefereshed(string registrationId)
    {
        NotificationRegistrationService.TokenRefreshed -= OnTokenRefereshed;
        
        HandleRegistration(registrationId);
    }
    
    
    private void HandleRegistration(string registrationId)
    {
#pragma warning disable CS4014
        AppContext.Current.MainViewModel.UpdateDeviceToken(registrationId, false);
#pragma warning restore CS4014
    }


    private void CreateNotificationChannels(NotificationManager notificationManager, NotificationImportance notificationImportance,
        string channelId)
    {
        // create the notification channel
        if (notificationManager == null)
            return;

        var notificationChannelName = "Mellatra Notifications";
        var notificationChannelDescription = "Default notification channel";
        // Any other id, including the default one, keeps the generic name and description.
        switch (channelId)
        {
            case JobChannelId:
                notificationChannelName = "Job Notifications";
                notificationChannelDescription = "Job notification channel";
                break;
            case EnquiryChannelId:
                notificationChannelName = "Enquiry Notifications";
                notificationChannelDescription = "Enquiry notification channel";
                break;
        }

        var channelImportance = notificationImportance;

        var channel = notificationManager?.GetNotificationChannel(channelId);

        // An existing channel is kept as it is. Android doesn't let an app change a channel's
        // importance or sound after creation, so the settings below only take effect when the
        // channel is first made.
        if (channel != null)
            return;

        channel = new NotificationChannel(channelId, notificationChannelName, channelImportance);
        
        channel.Description = notificationChannelDescription;
        channel.EnableLights(true);
        channel.LightColor = new Color(ContextCompat.GetColor(GetContextForNotification(), Resource.Color.mellatra_orange));
        channel.EnableVibration(true);

        var builder = new AudioAttributes.Builder();
        builder.SetContentType(AudioContentType.Sonification);
        builder.SetUsage(AudioUsageKind.Notification);

        var attributes = builder.Build();
            
        var notificationSound = GetNotificationSound(channelId);
        
        // Only the job and enquiry channels get a custom sound; the others keep the platform
        // default.
        if (notificationSound != null)
        {
            channel.SetSound(notificationSound, attributes);
        }

        notificationManager?.CreateNotificationChannel(channel);
    }


    /// <summary>
    /// Returns null when anything fails, after logging the exception and sending it through the
    /// exception service.
    /// </summary>
    private Notification CreateNotification(NotificationData notificationData,
        bool isOngoingNotification = false,
        NotificationImportance notificationImportance = NotificationImportance.Default,
        string channelId = DefaultChannelId)
    {
        try
        {
            var notificationManager = (NotificationManager)GetContextForNotification().GetSystemService(Service.NotificationService);

            CreateNotificationChannels(notificationManager, notificationImportance, channelId);

            var notificationBuilder = BuildNotification(notificationData, isOngoingNotification, channelId);

            return notificationBuilder.Build();
        }
        catch (Exception ex)
        {
            Log.Error("Notification error", ex.ToString());
            ServiceManager.Current.ExceptionService.SendExceptionInBackground(ex);
        }

        return null;
    }
        

    public void ShowNotification(NotificationData notificationData)
    {
        // A missing channel id falls back to the default channel, and a null notification is not
        // presented.
        var notification = CreateNotification(notificationData, false, NotificationImportance.Default, notificationData.ChannelId ?? DefaultChannelId);

        if (notification != null)
        {
            PresentNotification(notification, notificationData.IdentifierId);
        }
    }
        

    private void PresentNotification(Notification notification, string identifierTag = null)
    {
        // Each notification takes the next id from the counter local notifications use too.
        var notificationId = Presentation.LocalNotifications.LocalNotificationService.NextNotificationId();

        var notificationManager = GetContextForNotification().GetSystemService(Service.NotificationService) as NotificationManager;

        if (identifierTag == null)
        {
            notificationManager?.Notify(notificationId, notification);
        }
        else
        {
            // With a tag, the notification is identified by the tag and the id together. The id is
            // new on each call, so repeated notifications for the same identifier appear side by
            // side rather than replacing each other.
            notificationManager?.Notify(identifierTag, notificationId, notification);
        }
    }
        
        
    private NotificationCompat.Builder BuildNotification(NotificationData notificationData, bool isOngoingNotification, string channelId = DefaultChannelId)
    {
        var intent = new Intent(GetContextForNotification(), typeof(MainActivity));

        // The extras describe the notification for the activity that opens when it is tapped.
        intent.PutExtra("notification_type", channelId);
        intent.PutExtra("notification_alert", notificationData.Text);
        intent.PutExtra("notification_identifier", notificationData.IdentifierId);
        intent.PutExtra("notification_subidentifier", notificationData.SubIdentifierId);
        intent.PutExtra("number_of_new_jobs", notificationData.NumberOfNewJobs);
        intent.PutExtra("number_of_new_enquiries", notificationData.NumberOfToDoEnquiries);
        intent.PutExtra("type", notificationData.Type);
        intent.PutExtra("subtype", notificationData.Subtype);
        intent.PutExtra("appointment_start_time", notificationData.ScheduleItemStartTime);
        intent.PutExtra("appointment_end_time", notificationData.ScheduleItemEndTime);
        // ClearTop with SingleTop delivers the intent to an existing MainActivity at the top of
        // the stack instead of starting a new instance.
        intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);
        
        // A random request code keeps each pending intent separate. Android treats pending intents
        // with the same request code and an equal intent as one, ignoring extras, so every
        // notification would otherwise carry the first one's extras. Immutable is required for
        // pending intents on recent Android versions.
        var pendingIntent = PendingIntent.GetActivity(GetContextForNotification(), new Random().Next(), intent, PendingIntentFlags.Immutable);

        var notificationBuilder = new NotificationCompat.Builder(GetContextForNotification(), channelId);

        notificationBuilder.SetOngoing(isOngoingNotification);
        // Auto-cancel removes the notification once it is tapped.
        notificationBuilder.SetAutoCancel(true);
        notificationBuilder.SetTicker(notificationData.TickerText);
        notificationBuilder.SetContentTitle(notificationData.Title);
        notificationBuilder.SetContentText(notificationData.Text);
        notificationBuilder.SetSmallIcon(JalneTia.Resource.Drawable.notification_bell);
        notificationBuilder.SetColor((int)ColorHelper.Blueprint);
        notificationBuilder.SetContentIntent(pendingIntent);
        notificationBuilder.SetDefaults((int)NotificationDefaults.All);

        // The pattern matches only a non-null count above zero. The count goes on the launcher
        // icon through ShortcutBadger, and the notification's own badge is turned off.
        if (notificationData.BadgeNumber is > 0)
        {
            ShortcutBadger.ApplyCount(GetContextForNotification(), notificationData.BadgeNumber.Value);
            notificationBuilder.SetBadgeIconType(NotificationCompat.BadgeIconNone);
        }

        return notificationBuilder;
    }


    private global::Android.Net.Uri GetNotificationSound(string channelId)
    {
        global::Android.Net.Uri soundUri = null;

        switch (channelId)
        {
            case EnquiryChannelId:
                soundUri = global::Android.Net.Uri.Parse("android.resource://" + GetContextForNotification().PackageName + "/" + Resource.Raw.rise);
                break;
            case JobChannelId:
                soundUri = global::Android.Net.Uri.Parse("android.resource://" + GetContextForNotification().PackageName + "/" + Resource.Raw.analytic);
                break;
        }

        return soundUri;
    }
}
