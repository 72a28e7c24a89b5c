/*
 * Registers for push tokens and builds and posts local notifications. ShowNotification calls
 * CreateNotification, which on Android 8 and later first makes sure the target channel exists.
 * CreateNotification then builds the notification from BuildNotification and, on older versions,
 * attaches the channel's sound directly. PresentNotification posts the result through the system
 * NotificationManager. Every method gets its context from GetContextForNotification, so a null
 * constructor context falls back to the application context.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Util;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Uri = Android.Net.Uri;

namespace JalneTia
{
	public class NotificationHelper
	{
		private readonly Context _context;

		/// <summary>
		/// JobChannelId and EnquiryChannelId each select their own channel name and custom sound;
		/// any other id gets the default channel name and no custom sound.
		/// </summary>
		public const string DefaultChannelId = "default_notification";
		public const string JobChannelId = "job_notification";
		public const string EnquiryChannelId = "enquiry_notification";

		public const string DefaultNotificationType = "default";
		public const string JobNotificationType = "job";
		public const string EnquiryNotificationType = "enquiry";
		public const string AppointmentNotificationType = "ScheduleItem";		

		public NotificationHelper(Context context)
		{
			_context = context;
		}

		public void RegisterForNotifications()
		{
			// The handler removes itself on the first TokenRefreshed event, so each subscription
			// made here passes only one refreshed token on to UpdateDeviceToken.
			NotificationRegistrationService.Register(GetContextForNotification());
			NotificationRegistrationService.TokenRefreshed += OnTokenRefereshed;
		}

		private Context GetContextForNotification()
		{
			// Falls back from the constructor context to the application context, then to the main
			// activity instance.
			Context context = _context ?? Android.App.Application.Context ?? MainActivity.Instance;
			return context;
		}

		private void OnTokenRefereshed(string registrationId)
		{
			NotificationRegistrationService.TokenRefreshed -= OnTokenRefereshed;
			HandleRegistration(registrationId);
		}

		private void HandleRegistration(string registrationId)
		{
			// Update the device token.
			AppContext.Current.MainViewModel.UpdateDeviceToken(registrationId, false);
		}

		/// <summary>
		/// Creates the channel only when the manager has none with this id; an existing channel is
		/// left untouched, so later changes of importance, sound or lights for the same id never
		/// reach it.
		/// </summary>
		private void CreateNotificationChannels(NotificationManager notificationManager, NotificationImportance notificationImportance, string channelId)
		{
			if (notificationManager == null)
				return;

			string channelName;
			string channelDescription;

			switch (channelId)
			{
				case JobChannelId:
					channelName = "Job Notifications";
					channelDescription = "Job notification channel";
					break;
				case EnquiryChannelId:
					channelName = "Enquiry Notifications";
					channelDescription = "Enquiry notification channel";
					break;
				default:
					channelName = "Mellatra Notifications";
					channelDescription = "Default notification channel";
					break;
			}

			NotificationImportance importance = notificationImportance;

			NotificationChannel notificationChannel = notificationManager?.GetNotificationChannel(channelId);

			if (notificationChannel != null)
				return;

			notificationChannel = new NotificationChannel(channelId, channelName, importance)
			{
				Description = channelDescription,
			};

			notificationChannel.EnableLights(true);
			notificationChannel.LightColor = (int)new Color(ContextCompat.GetColor(GetContextForNotification(), Resource.Color.blueprint));
			notificationChannel.EnableVibration(true);

			AudioAttributes.Builder audioAttributesBuilder = new AudioAttributes.Builder();
			audioAttributesBuilder.SetContentType(AudioContentType.Sonification);
			audioAttributesBuilder.SetUsage(AudioUsageKind.Notification);

			AudioAttributes audioAttributes = audioAttributesBuilder.Build();
			// Only the job and enquiry channels get a custom sound; for the default channel
			// SetSound is skipped.
			Uri notificationSound = GetNotificationSound(channelId);
			if (notificationSound != null)
			{
				notificationChannel.SetSound(
					notificationSound,
					audioAttributes
				);
			}

			notificationManager?.CreateNotificationChannel(notificationChannel);
		}

		public Notification CreateNotification(
			NotificationData notificationData,
			bool isOngoingNotification = false,
			NotificationImportance notificationImportance = NotificationImportance.Default,
			string channelId = DefaultChannelId)
		{
			try
			{
				// Notification channels exist only from Android 8 (API 26).
				if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
				{
					NotificationManager notificationManager = (NotificationManager)GetContextForNotification().GetSystemService(Context.NotificationService);
					CreateNotificationChannels(notificationManager, notificationImportance, channelId);
				}

				var notificationBuilder = BuildNotification(
					notificationData,
					isOngoingNotification,
					channelId
				).Build();

				// For pre-Oreo phones
				if (Build.VERSION.SdkInt < BuildVersionCodes.O && GetNotificationSound(channelId) != null)
				{
					// Without channels, the custom sound goes on the notification itself. Defaults
					// is narrowed to vibrate and lights so that the default sound set in
					// BuildNotification does not replace it.
					notificationBuilder.Sound = GetNotificationSound(channelId);
					notificationBuilder.Defaults = NotificationDefaults.Vibrate | NotificationDefaults.Lights;
				}

				return notificationBuilder;
			}
			catch (Exception exception)
			{
				// Any failure is logged, reported and turned into a null result, which
				// ShowNotification checks before posting.
				Log.Error("Notification error", exception.ToString());
				ExceptionHelper.HandleException(exception);
				ServiceManager.Current.ExceptionService.SendExceptionInBackground(exception);
				return null;
			}
		}

		public void ShowNotification(NotificationData notificationData)
		{
			Notification notification = CreateNotification(notificationData, channelId: notificationData.ChannelId ?? DefaultChannelId);
			if (notification != null)
				PresentNotification(notification, notificationData.IdentifierId);
		}

		private void PresentNotification(Notification notification, string identifierTag = null)
		{
			// Ids come from the millisecond part of the current time (0 to 999), so two
			// notifications can get the same id; with the same tag, or with no tag, the later one
			// replaces the earlier one.
			int notificationId = DateTime.Now.Millisecond;
			var notificationManager = GetContextForNotification().GetSystemService(Context.NotificationService) as NotificationManager;

			if (identifierTag == null)
				notificationManager?.Notify(notificationId, notification);
			else
				notificationManager?.Notify(identifierTag, notificationId, notification);
		}

		private NotificationCompat.Builder BuildNotification(NotificationData notificationData, bool isOngoingNotification, string channelId = DefaultChannelId)
		{
			// The extras carry the notification's fields to MainActivity. ClearTop with SingleTop
			// brings back an existing activity instance instead of stacking a new one.
			Intent intent = new Intent(GetContextForNotification(), typeof(MainActivity));
			intent.PutExtra("notification_type", channelId);
			intent.PutExtra("notification_alert", notificationData.Text);
			intent.PutExtra("notification_identifier", notificationData.IdentifierId);
			intent.PutExtra("notification_subidentifier", notificationData.SubIdentifierId);
			intent.PutExtra("number_of_new_jobs", notificationData.NumberOfNewJobs);
			intent.PutExtra("number_of_new_enquiries", notificationData.NumberOfToDoEnquiries);
			intent.PutExtra("type", notificationData.Type);
			intent.PutExtra("appointment_start_time", notificationData.ScheduleItemStartTime);
			intent.PutExtra("appointment_end_time", notificationData.ScheduleItemEndTime);
			intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.SingleTop);

			// A random request code keeps each notification's PendingIntent distinct; otherwise
			// UpdateCurrent would overwrite the extras of an earlier notification whose intent
			// matches.
			PendingIntent pendingIntent = PendingIntent.GetActivity(
				GetContextForNotification(),
				new Random().Next(),
				intent,
				PendingIntentFlags.UpdateCurrent
			);

			NotificationCompat.Builder builder = new NotificationCompat.Builder(GetContextForNotification(), channelId);

			builder.SetOngoing(isOngoingNotification);
			builder.SetAutoCancel(true);
			builder.SetTicker(notificationData.TickerText);
			builder.SetContentTitle(notificationData.Title);
			builder.SetContentText(notificationData.Text);
			builder.SetSmallIcon(Resource.Drawable.push_icon);
			builder.SetColor((int)ColorHelper.Blueprint);
			builder.SetContentIntent(pendingIntent);
			builder.SetDefaults((int)NotificationDefaults.All);

			// A positive badge number sets the launcher badge through ShortcutBadger. On Android 8
			// and later the notification's own badge icon is turned off; on older versions the
			// light blinks in the app color, 300 ms on and 100 ms off.
			if (notificationData.BadgeNumber != null && notificationData.BadgeNumber > 0)
			{
				ME.Leolin.Shortcutbadger.ShortcutBadger.ApplyCount(GetContextForNotification(), notificationData.BadgeNumber.Value);

				if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
				{
					builder.SetBadgeIconType(NotificationCompat.BadgeIconNone);
				}
				else
				{
					builder.SetLights((int)new Color(ContextCompat.GetColor(GetContextForNotification(), Resource.Color.blueprint)), 300, 100);
				}
			}

			return builder;
		}

		/// <summary>
		/// Builds an android.resource URI pointing at the channel's raw sound resource; other
		/// channel ids return null.
		/// </summary>
		private Uri GetNotificationSound(string channelId)
		{
			Uri notificationSound = null;

			switch (channelId)
			{
				case EnquiryChannelId:
					notificationSound = Uri.Parse("android.resource://" + GetContextForNotification().PackageName + "/" + Resource.Raw.new_enquiry);
					break;
				case JobChannelId:
					notificationSound = Uri.Parse("android.resource://" + GetContextForNotification().PackageName + "/" + Resource.Raw.new_job);
					break;
			}

			return notificationSound;
		}
	}
}
