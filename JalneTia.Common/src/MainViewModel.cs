/*
 * Drives app startup and top-level navigation for one session. Startup migrates and reloads
 * settings, starts phone-number and location setup, runs the pre-login step and parks any launch
 * notification. The Process methods later replay parked open-file and local notifications, and the
 * Received methods park them again while there is no valid login. When start-up data arrives,
 * FinishedStartDataProcessing or OnConvertToTrialFinished calls NavigateToDashboardAfterLogin,
 * which pushes the workshop view with startup events run around it. Location updates and
 * authorization changes from the location service are passed on as events, and each Navigate
 * method replaces the workspace backstack with one view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Mellatra.Core.Application.Migration.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;
using JalneTia.Common.Application.Company.Extensions;
using JalneTia.Common.Application.Company.Enumerations;

namespace JalneTia;

/// <summary>
/// The Main View Model.  Responsable for Pushing Views onto the screen, and also contains information specific to this session.
/// </summary>
public class MainViewModel : ViewModel
{
	#region Fields

	private readonly IPageNavigationService _pageNavigationService;
	private readonly IDeepLinkHandler _deepLinkHandler;
	private readonly IRouteService _routeService;
	private readonly INotificationHandler _notificationHandler;
	private List<Industry> _industryTypes;
	private OpenFileNotification _pendingOpenFileNotification;
	private LocalNotification _pendingLocalNotification;
	/// <summary>
	/// Starts true, so notifications count as authorized until FailedToRegisterForNotifications
	/// sets it false.
	/// </summary>
	private bool _isNotificationsAuthorized = true;
	private bool _isLocationMonitorAuthorized;
	/// <summary>
	/// Set true once NavigateToDashboardAfterLogin has pushed the workshop; this class never reads
	/// or clears it.
	/// </summary>
	public bool ShouldCheckWhetherToPromptForReview;

	#endregion

	#region binding properties

	private ILocationService LocationService => ServiceManager.Current.LocationService;
	public event EventHandler<bool> OnLocationAuthorizationChanged;
	public event EventHandler<EventArgs<GeoLocation>> CurrentLocationUpdated;
	public GeoLocation CurrentLocation => LocationService.Location;
	/// <summary>
	/// The direct cast throws InvalidCastException if the view does not implement
	/// IWorkspaceContainer, and every navigation method here goes through this property.
	/// </summary>
	public IWorkspace Workspace => ((IWorkspaceContainer)View).Workspace;
	/// <summary>
	/// Raised by NotifyAppActivated with EventArgs.Empty.
	/// </summary>
	public EventHandler OnAppActivated;

	public bool IsNotificationsAuthorized
	{
		get => _isNotificationsAuthorized;
		set => SetProperty(ref _isNotificationsAuthorized, value, nameof(IsNotificationsAuthorized));
	}

	public bool IsLocationMonitorAuthorized
	{
		get => _isLocationMonitorAuthorized;
		set => SetProperty(ref _isLocationMonitorAuthorized, value, nameof(IsLocationMonitorAuthorized));
	}


	/// <summary>
	/// Evaluates to false when there is no current context or company info, so those cases count as
	/// non-freemium.
	/// </summary>
	private static bool IsFreemium => AppContext.Current?.CompanyInfo?.IsFreemium() ?? false;

	#endregion

	#region constructors

	/// <summary>
	/// Initializes a new instance of the <see cref="MainViewModel"/> class.
	/// </summary>
	public MainViewModel(IPageNavigationService pageNavigationService, IDeepLinkHandler deepLinkHandler, IRouteService routeService, INotificationHandler notificationHandler)
	{
		_pageNavigationService = pageNavigationService;
		_deepLinkHandler = deepLinkHandler;
		_routeService = routeService;
		_notificationHandler = notificationHandler;
	}

	#endregion

	#region methods

	#region startup methods

	/// <summary>
	/// Being async void, callers cannot await it, and everything after the migration runs when that
	/// await resumes. Migration comes before the reload so the reloaded settings are the migrated
	/// ones.
	/// </summary>
	public async void Startup(object startupParams)
	{
		await AppContext.GetService<ISettingsMigrationService>().MigrateSettingsAsync();
		AppContext.Current.ReloadUserSettings();
		InitializePhoneNumber();
		InitializeLocationService();
		AppContext.Current.AuthenticationHelper.PreLogin();
		// Pending notifications are stored only after PreLogin runs. Open-file and local
		// notifications are held until the Process methods are called, but Mellatra notifications
		// are handled at once.
		InitialisePendingNotification(startupParams);
	}

	/// <summary>
	/// Runs PhoneNumberHelper.Initialize off the calling thread, so startup does not wait for it.
	/// </summary>
	private void InitializePhoneNumber()
		=> InvokeOnNewThread(() => PhoneNumberHelper.Initialize());

	private void InitializeLocationService()
	{
		// Applied once here and again whenever that setting changes, through the handler below.
		LocationService.ConserveBatteryPowerWhenInBackground = AppContext.Current.UserSettings.UseReducedAccuracyLocationTracking;

		// Each call to this method adds another handler, and none is removed here.
		AppContext.Current.UserSettings.PropertyChanged += (sender, e) =>
		{
			if (e.PropertyName == nameof(UserSettings.UseReducedAccuracyLocationTracking))
			{
				LocationService.ConserveBatteryPowerWhenInBackground = AppContext.Current.UserSettings.UseReducedAccuracyLocationTracking;
			}
		};
	}

	/// <summary>
	/// Picks by runtime type. An open-file or local notification is stored for later, a Mellatra
	/// notification goes to the handler at once, and null or any other type is ignored.
	/// </summary>
	private void InitialisePendingNotification(object startupParams)
	{
		if (startupParams is null)
		{
			return;
		}

		if (startupParams is OpenFileNotification openFileNotification)
		{
			_pendingOpenFileNotification = openFileNotification;
			return;
		}
		if (startupParams is MellatraNotification mellatraNotification)
		{
			_notificationHandler.ProcessMellatraNotification(mellatraNotification);
			return;
		}

		if (startupParams is LocalNotification localNotification)
		{
			_pendingLocalNotification = localNotification;
		}
	}

	/// <summary>
	/// With nothing parked the callback runs at once. Otherwise the callback is handed to the
	/// attach flow, but if the notification carries an error string, ProcessOpenFileNotification
	/// alerts and returns without calling it.
	/// </summary>
	public void ProcessPendingOpenFileNotification(Action callback)
	{
		if (_pendingOpenFileNotification != null)
		{
			ProcessOpenFileNotification(_pendingOpenFileNotification, callback);
			// Cleared after processing so the same notification is not handled twice.
			_pendingOpenFileNotification = null;
		}
		else
		{
			callback?.Invoke();
		}
	}

	/// <summary>
	/// Unlike the open-file path, the callback runs in both branches, in this one right after the
	/// local notification service receives the parked notification.
	/// </summary>
	public void ProcessPendingLocalNotification(Action callback)
	{
		if (_pendingLocalNotification == null)
		{
			callback?.Invoke();
		}
		else
		{
			AppContext.GetService<ILocalNotificationService>().ReceiveLocalNotification(_pendingLocalNotification);
			_pendingLocalNotification = null;
			callback?.Invoke();
		}
	}

	public void ShowSessionExpiredLogoutMessage(Action callback)
		=> AlertThreadSafe(AppStrings.ErrorTitle, AppStrings.SessionExpired, false, callback);

	/// <summary>
	/// Moves to the main thread, then schedules an info bar shown for 8 seconds, with a 500 ms
	/// delay.
	/// </summary>
	public void ShowInfoBarMessage(string message)
	{
		InvokeOnMainThread(() =>
		{
			DelayedTask.StartNew(task =>
			{
				ShowInfoBar(message, TimeSpan.FromSeconds(8));
			}, TimeSpan.FromMilliseconds(500), true);
		});
	}

	public void NotifyAppActivated()
	{
		OnAppActivated?.Invoke(this, EventArgs.Empty);
	}

	#endregion

	#region LocationService methods

	/// <summary>
	/// When there is no location service this returns without running the callback. Each call adds
	/// both handlers again, and StopLocationUpdates removes one of each.
	/// </summary>
	public void StartLocationUpdates(Action callback)
	{
		if (LocationService == null)
		{
			return;
		}

		LocationService.ConserveBatteryPowerWhenInBackground = AppContext.Current.UserSettings.UseReducedAccuracyLocationTracking;

		LocationService.LocationUpdated += HandleLocationUpdated;
		LocationService.AuthorizationChanged += HandleLocationAuthorizationChanged;
		LocationService.Start();

		callback?.Invoke();
	}

	/// <summary>
	/// Hands RaiseCurrentLocationUpdated to the service's UpdateAsync as the callback that ends in
	/// the CurrentLocationUpdated event.
	/// </summary>
	public async void HandleLocationUpdated(object sender, System.EventArgs e)
	{
		await LocationService.UpdateAsync(CurrentLocation, RaiseCurrentLocationUpdated);
	}

	private void HandleLocationAuthorizationChanged(object sender, System.EventArgs e)
	{
		// Stores the state first so listeners of OnLocationAuthorizationChanged and bound views
		// see the same value.
		IsLocationMonitorAuthorized = ServiceManager.LocationService.IsAuthorized;
		OnLocationAuthorizationChanged?.Invoke(this, IsLocationMonitorAuthorized);
	}

	public void StopLocationUpdates()
	{
		if (LocationService == null)
		{
			return;
		}

		LocationService.LocationUpdated -= HandleLocationUpdated;
		LocationService.AuthorizationChanged -= HandleLocationAuthorizationChanged;
		LocationService.Stop();
	}

	#endregion

	#region NotificationService methods

	public void RegisterForNotifications(Action callback)
	{
		ServiceManager.NotificationsService.RegisterForNotifications();

		callback?.Invoke();
	}

	/// <summary>
	/// Returns early when no staff member is loaded or the token is unchanged. For example, passing
	/// null when the stored token is already null sends nothing, so
	/// FailedToRegisterForNotifications only reaches the server when a token was stored.
	/// </summary>
	public void UpdateDeviceToken(string newDeviceToken, bool runOnNewThread = true)
	{
		if (AppContext.Current.StaffMember == null || AppContext.Current.StaffMember.DeviceToken == newDeviceToken)
		{
			return;
		}

		if (runOnNewThread)
		{
			InvokeOnNewThread(() => SendNewDeviceTypeAndToken(newDeviceToken));
		}
		else
		{
			SendNewDeviceTypeAndToken(newDeviceToken);
		}
	}

	/// <summary>
	/// The local token is changed and committed only after the server reports success, so a failed
	/// request leaves the stored token as it was and a later call sends again.
	/// </summary>
	private async void SendNewDeviceTypeAndToken(string newDeviceToken)
	{
		if (!await SystemRequests.UpdateStaffMemberDeviceAndToken(newDeviceToken))
		{
			return;
		}

		AppContext.Current.StaffMember.DeviceToken = newDeviceToken;
		MellatraDomainContext.Default.CommitEntities(AppContext.Current.StaffMember);
	}

	private void SendUserInformation()
	{
		string industryType = AppContext.Current.StartUpDataHelper.StartupData?.CompanyProfile?.IndustryName;
		bool isAdmin = (AppContext.Current.StaffMember?.RoleId).ToRole() == Role.Admin;
		// Missing company info casts 0 to CompanySubscriptionType before ToString.
		string subscriptionType = ((CompanySubscriptionType)(AppContext.Current.CompanyInfo?.SubscriptionType ?? 0)).ToString();
		string role = (AppContext.Current.StaffMember?.RoleId).ToRole().ToString();
		int? companySize = AppContext.Current.CompanyInfo?.CompanySize;
		SendCustomDimensionAnalytics("Login", industryType, isAdmin, subscriptionType, role, companySize);
	}

	#endregion

	#region Navigation methods

	/// <summary>
	/// Unsubscribes itself first so one subscription leads to one navigation. Removal goes through
	/// AppContext.Current.MainViewModel, so it only matches the handler if that is this instance.
	/// </summary>
	public async void FinishedStartDataProcessing()
	{
		AppContext.Current.StartUpDataHelper.OnStartDataReceived -= AppContext.Current.MainViewModel.FinishedStartDataProcessing;

		// Navigation is skipped only when the session expired and the same login is coming back; a
		// different login id goes on to the dashboard.
		if (AppContext.Current.SessionTrackerHelper.IsSessionExpired && AppContext.Current.SessionTrackerHelper.PreviousLoginId == AppContext.Current.SessionInfo.LoginId)
		{
			// Do not navigate anywhere since we're showing a popup to the user.
			return;
		}

		await NavigateToDashboardAfterLogin();
	}

	/// <summary>
	/// The order is kept: admin-only startup events run first, for non-freemium companies only.
	/// Then analytics are sent, the workshop is pushed, the review check is set up, and the
	/// remaining startup events run last.
	/// </summary>
	public async Task NavigateToDashboardAfterLogin(bool showLoadingAnimation = true)
	{
		var startupEventHelper = AppContext.GetService<StartUpEventHelper>();

		if ((AppContext.Current.StaffMember?.RoleId).ToRole() == Role.Admin && !IsFreemium)
		{
			await startupEventHelper.RunStartupEventsBeforeLoadingWorkshop();
		}

		SendUserInformation();
		NavigateToWorkshop();

		ReviewHelper.SetupCheckForReview();
		ShouldCheckWhetherToPromptForReview = true;

		await startupEventHelper.RunStartupEventsAfterLoadingWorkshop();
	}

	/// <summary>
	/// For brand-new users the company's problem option picks the first page. Quote or invoice
	/// opens a new quote, and job opens jobs. Any other value, or null, leaves InitialNavigationKey
	/// unset.
	/// </summary>
	private void NavigateToWorkshop()
	{
		WorkshopViewModel workshopViewModel = AppContext.GetViewModel<WorkshopViewModel>();
		workshopViewModel.Workspace = Workspace;

		if (AppContext.Current.SessionInfo.IsBrandNewUser)
		{
			ProblemToSolve? problemToSolve = ProblemOptionHelper.ConvertProblemOptionId(AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.ProblemOptionId);

			switch (problemToSolve)
			{
				case ProblemToSolve.Quote:
				case ProblemToSolve.Invoice:
					workshopViewModel.InitialNavigationKey = PageNavigationKey.CreateNewQuote;
					break;

				case ProblemToSolve.Job:
					workshopViewModel.InitialNavigationKey = PageNavigationKey.Jobs;
					break;
			}
		}

		TryToNavigateTo(workshopViewModel, false);
	}

	/// <summary>
	/// Passes null, which clears the server-side token on a new thread, then marks notifications as
	/// unauthorized.
	/// </summary>
	public void FailedToRegisterForNotifications()
	{
		UpdateDeviceToken(null);

		IsNotificationsAuthorized = false;
	}

	/// <summary>
	/// Unsaved entities block the import with an alert, and the file is dropped rather than parked.
	/// Without a valid login it is parked for ProcessPendingOpenFileNotification, replacing any
	/// file parked earlier.
	/// </summary>
	public void ReceivedOpenFileNotification(OpenFileNotification openFileNotification)
	{
		if (MellatraDomainContext.Default.HasDirtyEntities)
		{
			// for now, we skip importing files. the possibility to lose the clients settings should outweigh the benefit of importing these files.
			Alert(AppStrings.OpenFileNotificationSaveChangesMessage);
			return;
		}

		if (!AppContext.Current.AuthenticationHelper.IsLoggedIn() || AppContext.Current.SessionTrackerHelper.IsSessionExpired)
		{
			_pendingOpenFileNotification = openFileNotification;
			return;
		}
		ProcessOpenFileNotification(openFileNotification);
	}

	/// <summary>
	/// An error string in the notification is shown instead of attaching the file. Otherwise a new
	/// AttachFileViewModel starts the attach with the file's name and bytes.
	/// </summary>
	private void ProcessOpenFileNotification(OpenFileNotification openFileNotification, Action callback = null)
	{
		if (!openFileNotification.ErrorString.IsNullOrDefault())
		{
			ServiceManager.UserInterfaceService.Alert(openFileNotification.ErrorString);
			return;
		}

		AttachFileViewModel attachFileViewModel = new AttachFileViewModel();
		attachFileViewModel.BeginAttachFile(openFileNotification.FileName, openFileNotification.Bytes, callback);
	}

	/// <summary>
	/// Uses the same checks in the same order as open files: unsaved changes raise an alert and
	/// drop it, and with no valid login it is parked for ProcessPendingLocalNotification.
	/// </summary>
	public void ReceivedLocalNotificationTapped(LocalNotification localNotification)
	{
		if (MellatraDomainContext.Default.HasDirtyEntities)
		{
			Alert(AppStrings.OpenJobFromJobTimerRunningLocalNotificationSaveChangesMessage);
			return;
		}

		if (!AppContext.Current.AuthenticationHelper.IsLoggedIn() || AppContext.Current.SessionTrackerHelper.IsSessionExpired)
		{
			_pendingLocalNotification = localNotification;
			return;
		}
		AppContext.GetService<ILocalNotificationService>().ReceiveLocalNotification(localNotification);
	}

	private void RaiseCurrentLocationUpdated(GeoLocation location)
	{
		CurrentLocationUpdated?.Invoke(this, new EventArgs<GeoLocation>(location));
	}

	/// <summary>
	/// Jobs, invoices, quotes, purchases, timesheets, customers and suppliers come from the route
	/// service by path. Enquiries, connections and settings are built directly with the workspace.
	/// </summary>
	public void NavigateToEnquiries()
	{
		TryToNavigateTo(new EnquiryListViewModel(Workspace), true);
	}
	public void NavigateToJobs()
	{
		var viewModel = _routeService.GetViewModel("/jobs");
		TryToNavigateTo(viewModel, true);
	}

	/// <summary>
	/// The map view model comes from the context and is given this workspace before the push.
	/// </summary>
	public async void NavigateToMap()
	{
		var mapViewModel = AppContext.GetViewModel<MapV2ViewModel>();

		mapViewModel.Workspace = Workspace;

		TryToNavigateTo(mapViewModel, true);
	}

	public void NavigateToInvoices()
	{
		var viewModel = _routeService.GetViewModel("/invoices");
		TryToNavigateTo(viewModel, true);
	}

	public void NavigateToEstimates()
	{
		ViewModel viewModel = _routeService.GetViewModel("/quotes");
		TryToNavigateTo(viewModel, true);
	}

	public void NavigateToPurchases()
	{
		ViewModel viewModel = _routeService.GetViewModel("/purchases");
		TryToNavigateTo(viewModel, true);
	}

	public void NavigateToTimesheets()
	{
		ViewModel viewModel = _routeService.GetViewModel("/timesheets");
		TryToNavigateTo(viewModel, true);
	}

	public void NavigateToCustomers()
	{
		ViewModel viewModel = _routeService.GetViewModel("/customers");
		TryToNavigateTo(viewModel, true);
	}

	public void NavigateToSuppliers()
	{
		ViewModel viewModel = _routeService.GetViewModel("/suppliers");
		TryToNavigateTo(viewModel, true);
	}

	public void NavigateToConnections()
	{
		TryToNavigateTo(new ConnectionsListViewModel(Workspace), true);
	}

	public void NavigateToSettings()
	{
		TryToNavigateTo(new SettingsViewModel(Workspace), true);
	}

	/// <summary>
	/// Lets the current view finalise before the stack is replaced. The push happens only when the
	/// workspace is a WorkspaceFacade; any other workspace keeps its current views.
	/// </summary>
	private async void TryToNavigateTo(ViewModel viewModel, bool needsToLoadStartUpData)
	{
		await Workspace.TriggerFinaliseCurrentView();

		if (Workspace is WorkspaceFacade workspaceFacade)
		{
			await workspaceFacade.PushAndClearBackstackAsync(viewModel.View, TransitionAnimation.None);
		}
	}

	/// <summary>
	/// The flag is reset before the request, so a failed or null fetch is not retried until
	/// something sets the flag again.
	/// </summary>
	public async void UpdateSettings()
	{
		if (!AppContext.Current.UserSettings.ShouldUpdateSettings)
		{
			return;
		}

		AppContext.Current.UserSettings.ShouldUpdateSettings = false;

		var newStartUpData = await SystemRequests.GetStartupData();

		if (newStartUpData == null)
		{
			return;
		}

		// Attaching must come before the lookups below, which read staff members and system
		// options from this domain context.
		newStartUpData.AttachToDomainContext(MellatraDomainContext.Default);

		// First throws InvalidOperationException when no staff member has the session's login id.
		AppContext.Current.StaffMember = MellatraDomainContext.Default.CompanyStaffMembers.First(sm => sm.LoginId == AppContext.Current.SessionInfo.LoginId);
		AppContext.Current.DefaultMapBounds = newStartUpData.DefaultMapBounds;
		AppContext.Current.TimeZoneUtcOffset = newStartUpData.TimeZoneUtcOffset;
		AppContext.Current.ReferralReward = newStartUpData.ReferralReward;
		AppContext.Current.SystemOptions = MellatraDomainContext.Default.SystemOptions.FirstOrDefault();
		AppContext.Current.StartUpDataHelper.StartupData = newStartUpData;

		// Runs only when the fetch returned data; both early returns skip it.
		SettingsUpdated?.Invoke();
	}

	public event Action SettingsUpdated;

	public event Action ShouldUpdateTabBar;

	public void UpdateTabBar()
	{
		ShouldUpdateTabBar?.Invoke();
	}

	/// <summary>
	/// The url is stored either way. When the user is logged out, it waits with
	/// HasLinkToHandleAfterLogin set until a later HandleLinkUrl call.
	/// </summary>
	public void TriggerHandleLinkUrl(string url)
	{
		_linkUrl = url;
		if (AppContext.Current.AuthenticationHelper.IsLoggedIn())
		{
			HandleLinkUrl();
		}
		else
		{
			HasLinkToHandleAfterLogin = true;
		}
	}

	private string _linkUrl;
	public bool HasLinkToHandleAfterLogin;

	/// <summary>
	/// Clears the flag before awaiting the handler and clears the url after it, then runs the
	/// callback.
	/// </summary>
	public async void HandleLinkUrl(Action callback = null)
	{
		HasLinkToHandleAfterLogin = false;

		await _deepLinkHandler.HandleDeepLink(_linkUrl);

		_linkUrl = null;
		callback?.Invoke();
	}

	public event Action<BannerPopupType, string, string> ShowBannerPopupInView;
	public void ShowBannerPopup(BannerPopupType type, string title, string text = "")
	{
		AppContext.GetService<Mellatra.Core.Presentation.UserInterfaces.Toasts.Interfaces.IToastService>().Show(
			Mellatra.Core.Presentation.UserInterfaces.Toasts.Models.Enumerations.ToastType.Success,
			title,
			text);
	}

	/// <summary>
	/// With confirmation on, the answer is logged to analytics and a refusal stops here. The busy
	/// indicator is hidden in finally, so it also clears after the null-result alert or an
	/// exception.
	/// </summary>
	public async Task ConvertToTrial(bool needConfirmationDialog = true)
	{
		if (needConfirmationDialog)
		{
			var confirmTask = ServiceManager.UserInterfaceService.ConfirmAsync(AppStrings.ConvertToTrialTitle, AppStrings.ConvertToTrialMessage, AppStrings.ConvertToTrialNo,
				AppStrings.ConvertToTrialYes);
			bool confirm = await confirmTask;

			SendAnalyticsEvent(new AnalyticsEvent()
			{
				Category = nameof(ConvertToTrial),
				Action = "YouAreAboutToStartATrial",
				Label = confirm
					? "Let's Go!"
					: "Not Now"
			});

			if (!confirm)
			{
				return;
			}
		}

		try
		{
			ShowBusyIndicator();
			LoginWithStartupData loginWithStartupData = await LoginRequests.ConvertToTrialAndExtendSessionWithStartupData(AppContext.Current.UserSettings.LoginID);

			if (loginWithStartupData == null)
			{
				await ServiceManager.UserInterfaceService.AlertAsync(string.Empty, AppStrings.ConvertToTrialError);

				return;
			}

			// Pops the first workshop view, if there is one, before the new start-up data is
			// processed and the dashboard is shown again.
			Workspace.Views.Where(v => v.ViewModel is WorkshopViewModel)
				.Select(v => v.ViewModel)
				.FirstOrDefault()?.PopViewFromWorkspace(TransitionAnimation.None);

			UpdateStartUpData(loginWithStartupData);
		}
		finally
		{
			HideBusyIndicator();
		}
	}

	/// <summary>
	/// Marks the session as brand new so NavigateToWorkshop chooses the first page from the problem
	/// option. The completion handler is subscribed before ProcessStartUpData runs.
	/// </summary>
	private void UpdateStartUpData(LoginWithStartupData loginWithStartupData)
	{
		AppContext.Current.StartUpDataHelper.StartupData = loginWithStartupData.StartupData;
		AppContext.Current.SessionInfo = loginWithStartupData.SessionInfo;
		AppContext.Current.SessionInfo.IsBrandNewUser = true;
		AppContext.Current.StartUpDataHelper.OnStartDataReceived += OnConvertToTrialFinished;
		AppContext.Current.StartUpDataHelper.ProcessStartUpData();
	}

	/// <summary>
	/// Removes itself so later start-data events do not navigate again.
	/// </summary>
	public async void OnConvertToTrialFinished()
	{
		AppContext.Current.StartUpDataHelper.OnStartDataReceived -= OnConvertToTrialFinished;

		await NavigateToDashboardAfterLogin();
	}

	#endregion

	/// <summary>
	/// Opens the scheduler at the given item, or plainly when none is given.
	/// </summary>
	public async void ShowSchedulerInModal(ScheduleItemEntity appointmentToView = null)
	{
		var schedulerViewModel = new SchedulerViewModel(Workspace, null);

		if (appointmentToView != null)
		{
			await schedulerViewModel.OpenAtScheduleItemAsync(appointmentToView);
		}
		else
		{
			await schedulerViewModel.OpenSchedulerAsync();
		}
	}

	/// <summary>
	/// Opens the item itself rather than the scheduler positioned at it. It returns a Task, so
	/// callers can await it.
	/// </summary>
	public async Task ShowAppointmentInModal(ScheduleItemEntity appointmentToView = null)
	{
		var schedulerViewModel = new SchedulerViewModel(Workspace, null);

		if (appointmentToView != null)
		{
			await schedulerViewModel.OpenScheduleItemAsync(appointmentToView);
		}
		else
		{
			await schedulerViewModel.OpenSchedulerAsync();
		}
	}
	/// <summary>
	/// Shown as a sliding modal through the page navigation service instead of replacing the
	/// workspace stack.
	/// </summary>
	public void ShowConnectionsInModal()
	{
		var connectionsListViewModel = new ConnectionsListViewModel(Workspace);
		_pageNavigationService.ShowModal(connectionsListViewModel, TransitionAnimation.Slide);
	}

	#endregion
}
