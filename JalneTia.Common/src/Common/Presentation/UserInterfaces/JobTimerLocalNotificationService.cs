/*
 * Keeps a local notification for each running job timer on clients other than iOS. Starting a
 * timer replaces that job's entry in an in-memory list, and the list is saved to user settings
 * after each change. Stopping a timer removes the entry and deletes the notification. On
 * construction the saved list is reloaded, and a notification is reissued only where the current
 * staff member's timer is still running. Tapping a job timer notification rechecks the timer,
 * drops the notification if the timer has stopped, and opens the job's detail view.
 */
using Mellatra.Core.Application.Jobs.Interfaces;
using Mellatra.Core.Application.Messaging.Interfaces;
using Mellatra.Core.Application.Messaging.Models.LocalNotifications;
using Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;

namespace JalneTia.Common.Presentation.UserInterfaces;

public class JobTimerLocalNotificationService : IJobTimerLocalNotificationService
{
    private readonly ILocalNotificationService _localNotificationService;
    private readonly IJobService _jobService;
    private readonly IDeviceService _deviceService;
    private readonly IMessagingService _messagingService;
    private readonly IPageNavigationService _pageNavigationService;

    /// <summary>
    /// The constructor, StartTimer and StopTimer return early when this is true, so on iOS no
    /// listener is set up and no saved notifications are restored.
    /// </summary>
    private bool IsIOS => _deviceService.ClientType == ClientType.IOS;

    /// <summary>
    /// AddOrUpdateLocalNotification keeps one entry per job id. At startup the whole list is
    /// replaced by the saved list.
    /// </summary>
    private List<JobTimerLocalNotification> _localNotifications = new();

    public JobTimerLocalNotificationService(ILocalNotificationService localNotificationService, IJobService jobService, IDeviceService deviceService, IMessagingService messagingService, IPageNavigationService pageNavigationService)
    {
        _localNotificationService = localNotificationService;
        _jobService = jobService;
        _deviceService = deviceService;
        _messagingService = messagingService;
        _pageNavigationService = pageNavigationService;

        if (IsIOS)
        {
            return;
        }

        SetupListeners();
        // Not awaited, so the constructor returns before the saved notifications have been
        // rechecked.
        StartupLocalNotificationsAsync();
    }

    public void StartTimer(Guid jobId, string jobNumber, string customerName, DateTime start)
    {
        if (IsIOS)
        {
            return;
        }

        SendTimerLocalNotification(jobId, jobNumber, customerName, start);
    }

    public void StopTimer(Guid jobId)
    {
        if (IsIOS)
        {
            return;
        }

        DeleteTimerLocalNotification(jobId);
    }

    private void SendTimerLocalNotification(Guid jobId, string jobNumber, string customerName, DateTime start)
    {
        // For job number 1042 and customer name X the title is "1042 (X)". The body fills the
        // app's running-timer text with the start time formatted relative to now.
        var localNotification = _localNotificationService.SendLocalNotification(LocalNotificationType.JobTimer,
            jobNumber + " (" + customerName + ")",
            string.Format(AppStrings.JobTimerRunningLocalNotification, DateTimeHelper.FormatRelativeDateTime(start, true, true)));
        AddOrUpdateLocalNotification(new JobTimerLocalNotification { JobId = jobId, JobNumber = jobNumber, CustomerName = customerName, LocalNotification = localNotification});
        // Saved after each change so that StartupLocalNotificationsAsync can restore the list
        // after a restart.
        UserSettingsHelper.SaveSettings(_localNotifications);
    }

    public void DeleteTimerLocalNotification(Guid jobId)
    {
        // When no entry exists for the job, nothing is saved or deleted, so stopping the same job
        // twice has no further effect.
        var removeLocalNotification = _localNotifications.FirstOrDefault(n => n.JobId == jobId);

        if (removeLocalNotification == null)
        {
            return;
        }

        _localNotifications.Remove(removeLocalNotification);
        UserSettingsHelper.SaveSettings(_localNotifications);
        _localNotificationService.DeleteLocalNotification(removeLocalNotification.LocalNotification.Id);
    }

    private void AddOrUpdateLocalNotification(JobTimerLocalNotification localNotification)
    {
        // Replacing rather than appending keeps one record per job, so restarting a timer swaps in
        // the new notification record.
        var existingLocalNotification = _localNotifications.FirstOrDefault(n => n.JobId == localNotification.JobId);
        if (existingLocalNotification != null)
        {
            _localNotifications.Remove(existingLocalNotification);
        }

        _localNotifications.Add(localNotification);
    }

    private async Task StartupLocalNotificationsAsync()
    {
        var savedLocalNotifications = UserSettingsHelper.LoadSettings<List<JobTimerLocalNotification>>();
        if (savedLocalNotifications == null)
        {
            return;
        }

        _localNotifications = savedLocalNotifications;

        // Iterates over a copy because DeleteTimerLocalNotification and SendTimerLocalNotification
        // change _localNotifications, which is the same list object as savedLocalNotifications.
        var localNotificationsToCheck = savedLocalNotifications.ToList();

        foreach (var localNotification in localNotificationsToCheck)
        {
            Guid jobId = localNotification.JobId;

            var jobTimersResponse = await _jobService.GetJobTimersAsync(jobId);

            // If the job's timers cannot be fetched, the job's saved entry is left as it was.
            if (jobTimersResponse.DataCollections == null || jobTimersResponse.HasErrors)
            {
                continue;
            }

            // Each successfully refetched job loses its entry first. The entry is reissued, with
            // the fetched start time, only if the current staff member has an unpaused timer; a
            // paused or missing timer leaves the job without a notification.
            DeleteTimerLocalNotification(jobId);

            var runningJobTimer = jobTimersResponse.DataCollections.FirstOrDefault(jt => jt.StaffMemberId == AppContext.Current.StaffMember.Id && !jt.IsPaused);
            if (runningJobTimer != null)
            {
                SendTimerLocalNotification(jobId, localNotification.JobNumber, localNotification.CustomerName, runningJobTimer.StartTime);
            }
        }
    }

    private void SetupListeners()
    {
        _messagingService.Subscribe<LocalNotificationTappedMessage>(this, message => OnLocalNotificationTappedAsync(message));
    }

    private async Task OnLocalNotificationTappedAsync(LocalNotificationTappedMessage message)
    {
        if (message.Type != LocalNotificationType.JobTimer)
        {
            return;
        }

        // The tap message is matched to a tracked entry by notification id.
        var jobTimerLocalNotification = _localNotifications.FirstOrDefault(n => n.LocalNotification.Id == message.Id);
        if (jobTimerLocalNotification != null)
        {
            Guid jobId = jobTimerLocalNotification.JobId;

            var jobTimersResponse = await _jobService.GetJobTimersAsync(jobId);

            // If the fetch fails the notification is kept, but the job is still opened.
            if (jobTimersResponse.DataCollections != null && !jobTimersResponse.HasErrors)
            {
                var runningJobTimer = jobTimersResponse.DataCollections.FirstOrDefault(jt => jt.StaffMemberId == AppContext.Current.StaffMember.Id && !jt.IsPaused);

                if (runningJobTimer == null)
                {
                    DeleteTimerLocalNotification(jobId);
                }
            }

            await NavigateToJobAsync(jobId);

            return;
        }

        // A job timer notification that has no tracked entry is simply deleted.
        _localNotificationService.DeleteLocalNotification(message.Id);
    }

    private async Task NavigateToJobAsync(Guid jobId)
    {
        // When the job is not in the domain context, a stub holding only its id is attached so the
        // detail view model has an entity to edit.
        var job = MellatraDomainContext.Default.Jobs.FirstOrDefault(j => j.Id == jobId);
        if (job == null)
        {
            job = new JobEntity { Id = jobId };
            MellatraDomainContext.Default.Jobs.Attach(job);
        }

        var viewModel = new JobDetailViewModel(_pageNavigationService.GetCurrentWorkspace());
        await viewModel.Edit(job, true);
    }
}
