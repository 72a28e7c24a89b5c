/*
 * Sequences the app's startup steps around the dashboard load. Each step is an action that takes a
 * completion callback. The two builder methods fill a queue for the current session, and
 * RunStartupEvents invokes the steps in queue order, awaiting each callback before starting the
 * next. The before queue holds four view model initialisations for trial admins only. The after
 * queue mixes session-dependent steps with fixed ones such as permission requests, notification
 * processing and the version check.
 */
using Mellatra.Core.Infrastructure.AccessPermissions.Interfaces;
using Mellatra.Core.Infrastructure.AccessPermissions.Models;
using Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;
using JalneTia.Common.Application.Company.Extensions;
using JalneTia.Common.Application.Company.Enumerations;

namespace JalneTia;

public class StartUpEventHelper
{
    private readonly IAccessPermissionManager _permissionManager;
    private readonly AccountCreatedWithOptionsViewModel _accountCreatedWithOptionsViewModel;
    private readonly CompanySizeViewModel _companySizeViewModel;
    private readonly CompanyTrialSourceViewModel _companyTrialSourceViewModel;
    private readonly ContactPreferencesViewModel _contactPreferencesViewModel;

    public StartUpEventHelper(
        IAccessPermissionManager permissionManager,
        AccountCreatedWithOptionsViewModel accountCreatedWithOptionsViewModel,
        CompanySizeViewModel companySizeViewModel,
        CompanyTrialSourceViewModel companyTrialSourceViewModel,
        ContactPreferencesViewModel contactPreferencesViewModel)
    {
        // Every dependency is required; a null argument throws ArgumentNullException at
        // construction rather than failing later inside a startup step.
        _permissionManager = permissionManager ?? throw new ArgumentNullException(nameof(permissionManager));
        _accountCreatedWithOptionsViewModel = accountCreatedWithOptionsViewModel ??
                                              throw new ArgumentNullException(nameof(accountCreatedWithOptionsViewModel));
        _companySizeViewModel = companySizeViewModel ?? throw new ArgumentNullException(nameof(companySizeViewModel));
        _companyTrialSourceViewModel =
            companyTrialSourceViewModel ?? throw new ArgumentNullException(nameof(companyTrialSourceViewModel));
        _contactPreferencesViewModel =
            contactPreferencesViewModel ?? throw new ArgumentNullException(nameof(contactPreferencesViewModel));
    }
    
    /// <summary>
    /// True only when the staff member's role maps to Admin and the company's subscription type
    /// equals the Trial value; missing company info yields false.
    /// </summary>
    private static bool IsUserAdminAndTrialist =>
        (AppContext.Current.StaffMember?.RoleId).ToRole() == Role.Admin &&
        AppContext.Current.CompanyInfo?.SubscriptionType == (int)CompanySubscriptionType.Trial;
    
    private Queue<Action<Action?>> SetUpBeforeDashboardStartUpQueue()
    {
        var startupEvents = new Queue<Action<Action?>>();
        
        // For anyone else the queue stays empty, so RunStartupEvents finishes at once. Otherwise
        // each view model's Init receives the callback that releases the next step.
        if (IsUserAdminAndTrialist)
        {
            startupEvents.Enqueue((Action? callback) => _companySizeViewModel.Init(callback));
            startupEvents.Enqueue((Action? callback) => _companyTrialSourceViewModel.Init(callback));
            startupEvents.Enqueue((Action? callback) => _contactPreferencesViewModel.Init( callback));
            startupEvents.Enqueue((Action? callback) => _accountCreatedWithOptionsViewModel.Init(callback));
        }

        return startupEvents;
    }
    
    private Queue<Action<Action?>> SetUpAfterDashboardStartUpQueue()
    {
        var startupEvents = new Queue<Action<Action?>>();

        if (AppContext.Current.SessionInfo!.ChangePassword)
        {
            // The password change is queued first, so it runs before every other step in this
            // queue.
            startupEvents.Enqueue(AppContext.Current.AuthenticationHelper!.ChangePassword);
        }

        // Brand new users skip location updates and notification registration; freemium companies
        // also skip location updates.
        if (!AppContext.Current.SessionInfo.IsBrandNewUser)
        {
            if (!AppContext.Current.CompanyInfo.IsFreemium())
            {
                startupEvents.Enqueue(AppContext.Current.MainViewModel!.StartLocationUpdates);
            }

            startupEvents.Enqueue(AppContext.Current.MainViewModel!.RegisterForNotifications);
        }

        startupEvents.Enqueue(CleanUpTempDirectory);
        startupEvents.Enqueue(CheckAppVersion);
        startupEvents.Enqueue(RequestLocationPermission);
        startupEvents.Enqueue(RequestNotificationPermission);
        startupEvents.Enqueue(CheckForJobTimerLocalNotifications);
        startupEvents.Enqueue(ProcessPendingNotification);
        startupEvents.Enqueue(AppContext.Current.MainViewModel!.ProcessPendingOpenFileNotification);
        startupEvents.Enqueue(AppContext.Current.MainViewModel.ProcessPendingLocalNotification);

        // The link handler is queued only when a link is waiting. It runs after the pending
        // notification steps and before the review prompt, which is always last.
        if (AppContext.Current.MainViewModel!.HasLinkToHandleAfterLogin)
        {
            startupEvents.Enqueue(AppContext.Current.MainViewModel.HandleLinkUrl);
        }

        startupEvents.Enqueue(CheckPromptForReview);

        return startupEvents;
    }
    
    public async Task RunStartupEventsBeforeLoadingWorkshop()
    {
        var startupEvents = SetUpBeforeDashboardStartUpQueue();
        await RunStartupEvents(startupEvents);
    }

    public async Task RunStartupEventsAfterLoadingWorkshop()
    {
        var startupEvents = SetUpAfterDashboardStartUpQueue();
        await RunStartupEvents(startupEvents);
    }

    private async Task RunStartupEvents(Queue<Action<Action?>> startupEvents)
    {
        // Each step gets a fresh TaskCompletionSource, and the loop awaits it until the step calls
        // back. A step that never calls back leaves the await pending, so no later step runs. The
        // loop uses foreach, so the queue is not emptied.
        foreach (var startupEvent in startupEvents)
        {
            var tcs = new TaskCompletionSource<bool>();
            startupEvent.Invoke(() =>
            {
                // The check makes repeated callback calls harmless, since SetResult throws on a
                // task that is already completed.
                if (!tcs.Task.IsCompleted)
                {
                    tcs.SetResult(true);
                }
            });
            await tcs.Task;
        }
    }

    private async void CheckAppVersion(Action? callback)
    {
        var startupInfo = AppContext.Current.StartUpDataHelper!.StartupData;
        // Skips the prompt while the snooze window is open. With a last snooze at 10:00 and a
        // two-hour snooze time, any check before 12:00 just calls back.
        if (AppContext.Current.UserSettings!.DateUpdateNotificationLastSnoozed.Add(
                startupInfo.AppVersionData.AppUpdateMessageSnoozeTime) > AppContext.Current.GetNow())
        {
            callback?.Invoke();
        }
        else
        {
            if (!ServiceManager.ApplicationInfoService.IsVersionCurrent(startupInfo.AppVersionData.AppVersion))
            {
                var dismiss = await ServiceManager.Current.UserInterfaceService.ConfirmAsync(
                    AppStrings.UpdateAppTitle,
                    startupInfo.AppVersionData.AppVersionUpgradeMessage,
                    AppStrings.Snooze,
                    AppStrings.Update, false);
                // A true result opens the store URL from the startup data; otherwise the snooze
                // date is set to now, which restarts the snooze window.
                if (dismiss)
                {
                    //if OK
                    await Launcher.OpenAsync(new Uri(startupInfo.AppVersionData.AppStoreUrl, UriKind.Absolute));
                }
                else
                {
                    //if Snooze
                    AppContext.Current.UserSettings.DateUpdateNotificationLastSnoozed = AppContext.Current.GetNow();
                } 
            }
            
            callback?.Invoke();
        }
    }
    
    private void CleanUpTempDirectory(Action? callback)
    {
        // Deletion runs on another thread and the callback fires right away, so the next step does
        // not wait for the cleanup.
        ServiceManager.ThreadingService.InvokeOnNewThread(() =>
        {
            var tempFiles = Directory.GetFiles(AppContext.Current.TempDirectory);

            foreach (var tempFile in tempFiles)
            {
                // Each file is deleted separately and failures are swallowed, so one file that
                // cannot be deleted does not stop the rest.
                try
                {
                    File.Delete(tempFile);
                }
                catch
                {
                }
            }
        });
        
        callback?.Invoke();
    }

    private void CheckPromptForReview(Action? callback)
    {
        if (AppContext.Current.MainViewModel!.ShouldCheckWhetherToPromptForReview)
        {
            ReviewHelper.PromptForReview();
            // Clearing the flag means the review prompt is shown at most once until something sets
            // the flag again.
            AppContext.Current.MainViewModel.ShouldCheckWhetherToPromptForReview = false;
        }
        
        callback?.Invoke();
    }

    private void CheckForJobTimerLocalNotifications(Action? callback)
    {
        // The resolved instance is discarded; obtaining the service is the only action this step
        // takes.
        _ = AppContext.GetService<IJobTimerLocalNotificationService>();

        callback?.Invoke();
    }
    
    private async void ProcessPendingNotification(Action? callback)
    {
        // The callback runs only after the pending notification has been processed, so later steps
        // wait for it.
        await AppContext.GetService<INotificationHandler>().ProcessPendingNotificationAsync();

        callback?.Invoke();
    }

    private async void RequestLocationPermission(Action? callback)
    { 
        var currentBackgroundPermissionStatus = await _permissionManager.CheckLocationPermissionStatusAsync();
        // On Android a request is made only when the status is Unknown; elsewhere only when it is
        // Disabled. Any other status leaves permissions untouched.
        if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == DevicePlatform.Android
                ? currentBackgroundPermissionStatus == PermissionStatusType.Unknown
                : currentBackgroundPermissionStatus == PermissionStatusType.Disabled)
        {
            await _permissionManager.RequestLocationPermissionAsync();
        }
        
        // The status is read again after any request, so the flag reflects the user's answer and
        // is true only for Granted.
        AppContext.Current.MainViewModel.IsLocationMonitorAuthorized =
            await _permissionManager.CheckLocationPermissionStatusAsync() == PermissionStatusType.Granted;

        callback?.Invoke();
    }
    
    private async void RequestNotificationPermission(Action? callback)
    {
        var currentNotificationPermissionStatus = await _permissionManager.CheckNotificationPermissionStatusAsync();
        // Same platform rule as for location, but no result is stored afterwards.
        if (Microsoft.Maui.Devices.DeviceInfo.Current.Platform == DevicePlatform.Android
                ? currentNotificationPermissionStatus == PermissionStatusType.Unknown
                : currentNotificationPermissionStatus == PermissionStatusType.Disabled)
        {
            await _permissionManager.RequestNotificationPermissionAsync();
        }

        callback?.Invoke();
    }
}
