/*
 * Routes incoming push notifications by their runtime type: job, enquiry, schedule item and task
 * item notifications each ask the user with a Yes/No prompt and then open the matching view.
 * ReceivedNotificationAsync picks one of three paths. If there are unsaved edits, it only shows a
 * busy alert. If the user is logged out or the session has expired, it stores the notification in
 * _pendingNotification. Otherwise it handles the notification at once. ProcessMellatraNotification
 * only stores the notification, and ProcessPendingNotificationAsync later replays a stored one
 * through the same per-type handlers. Before handling, the badge counters are refreshed from the
 * notification's job and enquiry counts.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
	public class NotificationHandler : INotificationHandler
	{
		private readonly Mellatra.Core.Application.FeatureAccess.Interfaces.IFeatureAccessService _featureAccessService;
		/// <summary>
		/// Holds a notification that has not yet been shown. It is set when handling is deferred,
		/// and also by the handlers just before they open a view, so a view that fails to open
		/// leaves it set.
		/// </summary>
		private MellatraNotification _pendingNotification;

		public NotificationHandler(Mellatra.Core.Application.FeatureAccess.Interfaces.IFeatureAccessService featureAccessService)
		{
			_featureAccessService = featureAccessService;
		}

		/// <summary>
		/// Resolved on every access, so each handler uses whatever workspace is current when it
		/// runs.
		/// </summary>
		private IWorkspace Workspace => AppContext.Current.MainViewModel.Workspace;

		public async Task ProcessPendingNotificationAsync()
		{
			// With nothing stored, the method returns without sending analytics.
			if (_pendingNotification == null)
				return;

			if (_pendingNotification?.LogAnalyticsEvent ?? false)
				NotificationProcessor.SendOpenNotificationAnalyticsEvent(_pendingNotification.NotificationType, _pendingNotification.NotificationSubtype);

			// Notification types other than these four are not handled here; they are only cleared
			// below.
			switch (_pendingNotification)
			{
				case JobNotification jobNotification:
					await ProcessJobNotification(jobNotification);
					break;
				case EnquiryNotification enquiryNotification:
					await ProcessEnquiryNotification(enquiryNotification);
					break;
				case ScheduleItemNotification scheduleItemNotification:
					await ProcessScheduleItemNotification(scheduleItemNotification);
					break;
				case TaskItemNotification taskItemNotification:
					await ProcessTaskItemNotification(taskItemNotification);
					break;
			}

			// Cleared after any handler returns, including one that left it set, so a stored
			// notification is replayed at most once by this method.
			_pendingNotification = null;
		}

		public async Task ReceivedNotificationAsync(MellatraNotification mellatraNotification)
		{
			// Unsaved changes in the domain context mean the user is not navigated away from their
			// edit. Only the badges update and a type-specific busy message is shown.
			if (MellatraDomainContext.Default.HasDirtyEntities)
			{
				UpdateBadgesCount(mellatraNotification);

				// Unknown notification types map to an empty string, which suppresses the alert
				// below.
				var alert = mellatraNotification switch
				{
					JobNotification _ => string.Format(AppStrings.JobNotificationUserBusyMessage, mellatraNotification.Alert),
					EnquiryNotification _ => string.Format(AppStrings.EnquiryNotificationUserBusyMessage, mellatraNotification.Alert),
					ScheduleItemNotification _ => string.Format(AppStrings.ScheduleItemNotificationUserBusyMessage, mellatraNotification.Alert),
					TaskItemNotification _ => string.Format(AppStrings.TaskItemNotificationUserBusyMessage, mellatraNotification.Alert),
					_ => string.Empty,
				};

				if (!string.IsNullOrEmpty(alert))
				{
					Alert(alert);
				}
			}
			else if (!AppContext.Current.AuthenticationHelper.IsLoggedIn() || AppContext.Current.SessionTrackerHelper.IsSessionExpired)
			{
				// Deferred until ProcessPendingNotificationAsync is called. Badges are not updated
				// on this path.
				_pendingNotification = mellatraNotification;
			}
			else
			{
				UpdateBadgesCount(mellatraNotification);

				switch (mellatraNotification)
				{
					case JobNotification jobNotification:
						await ProcessJobNotification(jobNotification);
						break;
					case EnquiryNotification enquiryNotification:
						await ProcessEnquiryNotification(enquiryNotification);
						break;
					case ScheduleItemNotification scheduleItemNotification:
						await ProcessScheduleItemNotification(scheduleItemNotification);
						break;
					case TaskItemNotification taskItemNotification:
						await ProcessTaskItemNotification(taskItemNotification);
						break;
				}
			}

			// Sent on all three paths, including when the notification was only deferred.
			if (mellatraNotification.LogAnalyticsEvent)
				NotificationProcessor.SendOpenNotificationAnalyticsEvent(mellatraNotification.NotificationType, mellatraNotification.NotificationSubtype);
		}

		/// <summary>
		/// Stores the notification without handling it, replacing any earlier pending one. The next
		/// ProcessPendingNotificationAsync call handles it.
		/// </summary>
		public void ProcessMellatraNotification(MellatraNotification mellatraNotification)
		{
			UpdateBadgesCount(mellatraNotification);
			_pendingNotification = mellatraNotification;
		}

		private void UpdateBadgesCount(MellatraNotification mellatraNotification)
		{
			// Skipped for a null notification, a notification that does not ask for a badge
			// update, or when there is no session ID.
			if (mellatraNotification == null || !mellatraNotification.ShouldUpdateBadge || AppContext.Current.UserSettings.SessionID == null)
				return;

			// A null or zero count keeps the previous counter value, so a notification can update
			// one counter without resetting the other.
			if (mellatraNotification.NumberOfNewJobs is > 0)
				ServiceManager.Current.UserInterfaceService.NewJobBadgeNumber = mellatraNotification.NumberOfNewJobs.Value;

			if (mellatraNotification.NumberOfToDoEnquiries is > 0)
				ServiceManager.Current.UserInterfaceService.NewEnquiryBadgeNumber = mellatraNotification.NumberOfToDoEnquiries.Value;

			// The app icon badge is the sum of both stored counters, e.g. 3 new jobs and 2 to-do
			// enquiries give 5.
			var badgeNumber = ServiceManager.Current.UserInterfaceService.NewJobBadgeNumber;
			badgeNumber += ServiceManager.Current.UserInterfaceService.NewEnquiryBadgeNumber;
			ServiceManager.Current.UserInterfaceService.ApplicationIconBadgeNumber = badgeNumber;
		}

		private void Alert(string message)
		{
			ServiceManager.UserInterfaceService.Alert(null, message);
		}

		private async Task<bool> ConfirmAsync(string message, MessageBoxButtons buttons)
		{
			return await ServiceManager.UserInterfaceService.ConfirmAsync(message, buttons);
		}

		/// <summary>
		/// Answering No changes nothing. Otherwise the job is looked up in the domain context by
		/// ID, or a stub entity carrying only the ID is attached so the detail view has an entity
		/// to load. The notification stays pending unless ShowJobForNotification returns true.
		/// </summary>
		private async Task ProcessJobNotification(JobNotification jobNotification)
		{
			var message = string.Format(AppStrings.JobNotificationAskToEditMessage, jobNotification.Alert);

			if (!await ConfirmAsync(message, MessageBoxButtons.YesNo))
				return;

			var job = MellatraDomainContext.Default.Jobs.FirstOrDefault(j => j.Id == jobNotification.JobId);
			if (job == null)
			{
				job = new JobEntity()
				{
					Id = jobNotification.JobId
				};

				MellatraDomainContext.Default.Jobs.Attach(job);
			}

			_pendingNotification = jobNotification;

			var jobObservableList = new FastObservableCollection<JobEntity>();
			var jobDetailViewModel = new JobDetailViewModel(Workspace, jobObservableList, null);

			if (await jobDetailViewModel.ShowJobForNotification(job, jobNotification.JobNoteId))
			{
				_pendingNotification = null;
			}
		}

		private async Task ProcessEnquiryNotification(EnquiryNotification enquiryNotification)
		{
			// Returns without any prompt when enquiries are not available to the user.
			if (!_featureAccessService.IsEnquiriesAvailable())
				return;

			var message = string.Format(AppStrings.EnquiryNotificationAskToEditMessage, enquiryNotification.Alert);

			if (!await ConfirmAsync(message, MessageBoxButtons.YesNo))
				return;

			var enquiry = MellatraDomainContext.Default.Enquiries.FirstOrDefault(e => e.Id == enquiryNotification.EnquiryId);
			if (enquiry == null)
			{
				enquiry = new EnquiryEntity()
				{
					Id = enquiryNotification.EnquiryId
				};

				MellatraDomainContext.Default.Enquiries.Attach(enquiry);
			}

			// Unlike the job and schedule handlers, this one leaves the notification set after
			// EditAsync returns.
			_pendingNotification = enquiryNotification;

			var enquiryObservableList = new FastObservableCollection<EnquiryEntity>();
			var enquiryDetailViewModel = new EnquiryDetailViewModel(Workspace, enquiryObservableList, null);
			await enquiryDetailViewModel.EditAsync(enquiry);
		}

		private async Task ProcessScheduleItemNotification(ScheduleItemNotification scheduleItemNotification)
		{
			var message = string.Format(AppStrings.ScheduleItemNotificationAskToEditMessage, scheduleItemNotification.Alert);

			if (!await ConfirmAsync(message, MessageBoxButtons.YesNo))
				return;

			// Set before opening, so it stays pending if OpenScheduleItemFromNotificationAsync
			// returns false.
			_pendingNotification = scheduleItemNotification;

			var schedulerViewModel = new SchedulerViewModel(Workspace, null);
			if (await schedulerViewModel.OpenScheduleItemFromNotificationAsync(scheduleItemNotification))
			{
				_pendingNotification = null;
			}
		}

		private async Task ProcessTaskItemNotification(TaskItemNotification taskItemNotification)
		{
			var pageNavigationService = AppContext.GetService<IPageNavigationService>();
			var message = string.Format(AppStrings.TaskItemNotificationAskToEditMessage, taskItemNotification.Alert);

			if (!await ConfirmAsync(message, MessageBoxButtons.YesNo))
				return;

			_pendingNotification = taskItemNotification;

			var detailViewModel = AppContext.GetViewModel<ToDoDetailViewModel>();

			// If the task item cannot be loaded, the to-do list is shown instead of its detail.
			if (await detailViewModel.LoadAsync(taskItemNotification.TaskItemId))
			{
				await pageNavigationService.ShowModalAsync(detailViewModel, TransitionAnimation.Slide);
			}
			else
			{
				var toDoListViewModel = AppContext.GetViewModel<ToDoListViewModel>();

				await pageNavigationService.ShowModalAsync(toDoListViewModel, TransitionAnimation.Slide);
			}

			// Cleared once either modal has been shown, whether or not the item loaded.
			_pendingNotification = null;
		}
	}
}
