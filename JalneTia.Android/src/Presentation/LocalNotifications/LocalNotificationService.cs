/*
 * Posts, cancels and reports taps on local notifications. SendLocalNotification first makes sure
 * the channel for the chosen type exists. Show then builds and posts the notification with an
 * intent to MainActivity that carries its id, type, title and message as extras. When that data
 * comes back as a LocalNotification, ReceiveLocalNotification maps the type string back to the
 * enum and publishes a LocalNotificationTappedMessage. Each type's channel and behavior come from
 * the configuration registered for it in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using AndroidX.Core.App;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.LocalNotifications;
using Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;

namespace JalneTia.Presentation.LocalNotifications;

public class LocalNotificationService : ILocalNotificationService
{
    private readonly Context _context;
    private readonly IMessagingService _messagingService;
    private readonly NotificationManager? _notificationManager;
    /// <summary>
    /// Static, so all service instances share one counter. Interlocked.Increment wraps from
    /// int.MaxValue to int.MinValue rather than throwing.
    /// </summary>
    private static int _lastNotificationId = Environment.TickCount;

    /// <summary>
    /// The next notification id; NotificationHelper takes its ids here too, so no two
    /// notifications share one.
    /// </summary>
    internal static int NextNotificationId() => Interlocked.Increment(ref _lastNotificationId);
    /// <summary>
    /// Keyed by notification type. Only Default and JobTimer are added, and the indexers below
    /// throw KeyNotFoundException for any other type.
    /// </summary>
    private readonly Dictionary<LocalNotificationType, ILocalNotificationConfiguration> _configurations = new();

    public LocalNotificationService(Context context, IMessagingService messagingService)
    {
        _context = context;
        _messagingService = messagingService;
        _notificationManager = (NotificationManager?)_context.GetSystemService(Context.NotificationService);

        _configurations.Add(LocalNotificationType.Default, new DefaultLocalNotificationConfiguration());
        _configurations.Add(LocalNotificationType.JobTimer, new JobTimerLocalNotificationConfiguration());
    }

    /// <summary>
    /// Channel creation must come before Show, since on Android 8 and later a notification posted
    /// to a channel that does not exist is not shown.
    /// </summary>
    public LocalNotification SendLocalNotification(LocalNotificationType type, string title, string message)
    {
        CreateNotificationChannel(type);

        return Show(type, title, message);
    }

    public void ReceiveLocalNotification(LocalNotification localNotification)
    {
        // The type is the string Show wrote with type.ToString(). An unrecognized string ends the
        // call without sending any message.
        var notificationType = GetLocalNotificationType(localNotification.Type);

        if (notificationType is null)
        {
            return;
        }

        _messagingService.Send<LocalNotificationTappedMessage>(new()
        {
            Id = localNotification.Id,
            Type = notificationType.Value,
            Title = localNotification.Title,
            Message = localNotification.Message
        });
    }

    public void DeleteLocalNotification(string id)
    {
        // The id is the decimal string that Show returned; a string that is not a number throws
        // FormatException.
        _notificationManager.Cancel(Convert.ToInt32(id));
    }

    private LocalNotification Show(LocalNotificationType type, string title, string message)
    {
        Intent resultIntent = new(_context, typeof(MainActivity));
        // Each notification takes the next id from a counter seeded from the system tick count.
        int id = NextNotificationId();
        resultIntent.PutExtra(Mellatra.Core.Presentation.UserInterfaces.LocalNotifications.LocalNotificationKeys.Id, id.ToString());
        resultIntent.PutExtra(Mellatra.Core.Presentation.UserInterfaces.LocalNotifications.LocalNotificationKeys.Type, type.ToString());
        resultIntent.PutExtra(Mellatra.Core.Presentation.UserInterfaces.LocalNotifications.LocalNotificationKeys.Title, title);
        resultIntent.PutExtra(Mellatra.Core.Presentation.UserInterfaces.LocalNotifications.LocalNotificationKeys.Message, message);

        // A random request code gives each notification its own PendingIntent. Extras do not make
        // two intents differ, so with a shared code UpdateCurrent would replace the earlier
        // notification's extras with these.
        PendingIntent pendingIntent = PendingIntent.GetActivity(_context, new Random().Next(), resultIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

        // Ongoing notifications are not auto-cancelled, so a tap leaves them posted; the others
        // disappear when tapped.
        Notification notification = new NotificationCompat.Builder(_context, _configurations[type].ChannelId)
            .SetContentIntent(pendingIntent)
            .SetOngoing(_configurations[type].Ongoing)
            .SetContentTitle(title)
            .SetContentText(message)
            .SetSmallIcon(Resource.Drawable.notification)
            .SetColor(ColorHelper.Blueprint.ToArgb())
            .SetSilent(_configurations[type].Silent)
            .SetAutoCancel(!_configurations[type].Ongoing)
            .Build();

        _notificationManager.Notify(id, notification);

        return new LocalNotification
        {
            Id = id.ToString(),
            Type = type.ToString(),
            Title = title,
            Message = message
        };
    }

    private void CreateNotificationChannel(LocalNotificationType type)
    {
        string channelId = _configurations[type].ChannelId;

        // Android keeps a channel's sound, vibration and importance once the channel is created.
        // An existing channel is reused as it is, so later edits to a configuration do not reach
        // devices where the channel already exists.
        if (_notificationManager?.GetNotificationChannel(channelId) is not null)
        {
            return;
        }

        var name = new Java.Lang.String(_configurations[type].ChannelName);
        var notificationChannel = new NotificationChannel(channelId, name, NotificationImportance.Default)
        {
            Description = _configurations[type].ChannelDescription
        };
        notificationChannel.SetSound(_configurations[type].ChannelSound, null);
        notificationChannel.EnableVibration(_configurations[type].ChannelVibrate);

        _notificationManager?.CreateNotificationChannel(notificationChannel);
    }

    private LocalNotificationType? GetLocalNotificationType(string type)
    {
        // The match against the enum names is case-insensitive, so "jobtimer" and "JobTimer" both
        // map to JobTimer; anything else yields null.
        if (type.Equals(nameof(LocalNotificationType.JobTimer), StringComparison.OrdinalIgnoreCase))
        {
            return LocalNotificationType.JobTimer;
        }

        if (type.Equals(nameof(LocalNotificationType.Default), StringComparison.OrdinalIgnoreCase))
        {
            return LocalNotificationType.Default;
        }

        return null;
    }
}
