/*
 * Android entry activity that hosts the MAUI app and turns intents and system callbacks into
 * app-level actions. OnCreate starts the app or reattaches to an existing view model, then reads
 * shared-file, push, app-link and local-notification extras into pending fields. OnResume later
 * moves those into static notification slots and hands them to HandleReceivedNotification or to
 * the view model. The activity also routes hardware back presses through workspace and modal
 * navigation, and passes activity and permission results on to callbacks and events.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Firebase;
using Firebase.AppCheck;
using Firebase.AppCheck.PlayIntegrity;
using Java.Lang;
using Mindscape.Raygun4Net.Breadcrumbs;
using Newtonsoft.Json;
using Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs;
using Mellatra.Core.Infrastructure.Lifecycle.Interfaces;
using JalneTia.Common.Pages.Common.Controls.Interfaces;
using JalneTia.Common.Pages.Main;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using Mellatra.Core.Presentation.Network.Interfaces;
using Mellatra.Core.Presentation.UserInterfaces.LocalNotifications;
using static Microsoft.Maui.ApplicationModel.Platform;
using Application = Android.App.Application;
using Uri = Android.Net.Uri;
using Page = Microsoft.Maui.Controls.Page;
using FlyoutPage = Microsoft.Maui.Controls.FlyoutPage;

namespace JalneTia;

/// <summary>
/// SingleTop sends a relaunch of this activity, while it is on top, to OnNewIntent instead of
/// creating a new instance. The listed config changes keep rotation and resizing from recreating
/// the activity.
/// </summary>
[Activity(Label = "Mellatra", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, WindowSoftInputMode = SoftInput.AdjustPan, LaunchMode = LaunchMode.SingleTop, Theme = "@style/MainTheme")]
public class MainActivity : MauiAppCompatActivity, IFilePickerActivity
{
    public readonly string SharedPreferenceFileName = "com.dravaro.jalnetia";

    /// <summary>
    /// Holds one pending callback. A second StartActivityForResult before a result arrives replaces
    /// the first. OnActivityResult clears it after invoking it.
    /// </summary>
    private Action<Result, Intent>? _activityResultCallback;
    /// <summary>
    /// Static, so one processor is shared by every instance of the activity.
    /// </summary>
    private static FileNotificationProcessor? _fileNotificationProcessor;
    /// <summary>
    /// This field and the three pending fields below are filled from intents in OnCreate and
    /// OnNewIntent. OnResume consumes them and sets them back to null.
    /// </summary>
    private Uri? _sharedFileToProcess;
    private MellatraNotification? _pendingNotification;
    private string? _appLinkToProcess;
    private LocalNotification? _pendingLocalNotification;

    public event EventHandler<Tuple<int, string[], Permission[]>>? OnRequestPermissionResults;
    public event EventHandler? OnPaused;
    public event EventHandler? OnResumed;

    /// <summary>
    /// True between OnResume and OnPause.
    /// </summary>
    public static bool IsActive { get; private set; } = false;
    /// <summary>
    /// Static slots, so they outlive a recreated activity. Startup consumes at most one of them.
    /// Otherwise HandleReceivedNotification takes them one per call, in the order declared here.
    /// </summary>
    private static MellatraNotification? MellatraNotification { get; set; } = null;
    private static OpenFileNotification? OpenFileNotification { get; set; } = null;
    private static LocalNotification? LocalNotification { get; set; } = null;

    /// <summary>
    /// Set through RegisterTouchInfo, cleared by Resume and read by DispatchTouchEvent.
    /// </summary>
    public static TouchInfo? LastTouchInfo { get; private set; }

    public static MainActivity Instance
    {
        // Resolved through the MAUI platform's current activity, so the value is null whenever
        // that activity is not a MainActivity.
        get { return (Platform.CurrentActivity as MainActivity)!; }
    }

    /// <summary>
    /// Runs once per process before first use, so the language comes from the thread culture at
    /// that moment, for example "en-GB".
    /// </summary>
    static MainActivity()
    {
        _fileNotificationProcessor = new FileNotificationProcessor();
        LanguageHelper.SetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.Name);
    }

    protected override void OnCreate(Bundle? bundle)
    {
        // FilterBundle edits the bundle in place and returns the same object. Saved fragment and
        // saved-state registry entries are removed before base.OnCreate sees them, so those
        // fragments are not restored.
        var filteredBundle = FilterBundle(bundle);
        base.OnCreate(filteredBundle);

        NativeMedia.Platform.Init(this, bundle);
        Initialize();
        Window!.SetSoftInputMode(SoftInput.AdjustPan);

        // These calls only record payloads. Dispatch happens in OnResume, which Android calls
        // after OnCreate, once services and the view model exist.
        ProcessSharedFile(Intent);
        ProcessNotification(Intent);
        CaptureAppLink(Intent);
        ProcessLocalNotification(Intent);

        // The CaldeTra service is initialised only when that feature toggle is on.
        FeatureToggleHelper.IfFeatureEnabled(Feature.CaldeTra, () => { ServiceManager.Current.CaldeTraService.Init(); });

        System.Enum.Parse<InputSourceType>("1", true);
        InitializeFirebaseAppCheck();
    }

    private static void InitializeFirebaseAppCheck()
    {
        // The default Firebase app must exist before FirebaseAppCheck.Instance can install the
        // Play Integrity provider.
        FirebaseApp.InitializeApp(Application.Context);
        FirebaseAppCheck.Instance.InstallAppCheckProviderFactory(PlayIntegrityAppCheckProviderFactory.Instance);
    }

    private Bundle? FilterBundle(Bundle? bundle)
    {
        bundle?.Remove("android:support:fragments");
        bundle?.Remove("android:fragments");
        bundle?.Remove("androidx.lifecycle.BundlableSavedStateRegistry.key");

        return bundle;
    }

    private void Initialize()
    {
        // No view model means there is no running app state, so a full Startup runs. An existing
        // view model means the activity is being recreated over live state, so only Resume runs.
        if (AppContext.Current.MainViewModel == null)
        {
            Startup();
        }
        else
        {
            Resume();
        }
    }

    /// <summary>
    /// Chooses the label from whether a view model exists. A fresh start outside multi-window sends
    /// nothing. A fresh start in multi-window sends "Initialize View [MultiWindow]", and a
    /// recreation in single-window sends "Restore Views". Any failure is swallowed, so analytics
    /// cannot break activity creation.
    /// </summary>
    private void SendEventOnActivityInitialize()
    {
        try
        {
            var eventName = "App_Activity_Killed";
            var category = "InitializeApp";
            var label = AppContext.Current.MainViewModel == null ? "Initialize View" : "Restore Views";

            if (AppContext.Current.MainViewModel == null && !IsInMultiWindowMode)
            {
                return;
            }

            var trackingEventLabel = IsInMultiWindowMode ? $"{label} [MultiWindow]" : label;

            ServiceManager.Current.AnalyticsService.SendEvent(eventName, category, trackingEventLabel);
        }
        catch
        {
            // Do nothing
        }
    }

    /// <summary>
    /// Clears both active flags before calling UpdateLocationServiceTrackingMethod. Keyboard and
    /// network-error subscriptions are dropped before base.OnPause, and OnResume adds them back.
    /// </summary>
    protected override void OnPause()
    {
        AppContext.GetService<ILifecycleService>().IsActive = false;

        OnPaused?.Invoke(this, EventArgs.Empty);
        IsActive = false;
        App.Current.UpdateLocationServiceTrackingMethod();

        RaygunBreadcrumbs.Record(new RaygunManualBreadcrumb("***To Background***"));
        UserActionLog.Instance.LogAction(UserAction.Create("***To Background***", string.Empty));

        AppContext.GetService<IKeyboardService>().Unsubscribe();
        AppContext.GetService<INetworkErrorHandler>().Unsubscribe();

        base.OnPause();
    }

    /// <summary>
    /// Reverses OnPause, then drains the payloads captured by OnCreate or OnNewIntent in the order
    /// file, push, app link, local notification. Network errors are subscribed last.
    /// </summary>
    protected override void OnResume()
    {
        base.OnResume();

        AppContext.GetService<IKeyboardService>().Subscribe();

        RaygunBreadcrumbs.Record(new RaygunManualBreadcrumb("***To Foreground***"));
        UserActionLog.Instance.LogAction(UserAction.Create("***To Foreground***", string.Empty));

        IsActive = true;
        OnResumed?.Invoke(this, EventArgs.Empty);
        App.Current.UpdateLocationServiceTrackingMethod();

        ProcessSharedFile();
        ProcessNotification();
        ProcessAppLink();
        ProcessLocalNotification();

        // Requires the view model that Initialize set during OnCreate.
        AppContext.Current.MainViewModel!.UpdateSettings();
        AppContext.Current.MainViewModel?.NotifyAppActivated();
        AppContext.GetService<INetworkErrorHandler>().Subscribe();
    }

    /// <summary>
    /// Hides the busy indicator, and closes open alerts when the UI service is the MonoDroid
    /// implementation, before the activity is torn down.
    /// </summary>
    protected override void OnDestroy()
    {
        ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
        if (ServiceManager.Current.UserInterfaceService is MonoDroidUserInterfaceService userInterfaceService)
        {
            userInterfaceService.DismissAllAlert();
        }
        base.OnDestroy();
    }

    private void Startup()
    {
        // Binds a new service manager to this activity instance before any service is used below.
        ServiceManager.SetupCurrentServiceManager(new MonoDroidServiceManager(this));

        ServiceManager.AnalyticsService.StartLoadTime("JalneTiaStart");
        SendEventOnActivityInitialize();

        ServiceManager.StopwatchService.StartCapture();

        var mainViewModel = AppContext.GetService<MainMauiViewModel>();
        AppContext.Current.MainViewModel = mainViewModel;

        object? notification = null;

        // At most one pending notification goes to the view model's Startup, in the priority push,
        // open-file, local. If a push and a local notification are both set, the push is passed
        // here and the local one stays in its slot for HandleReceivedNotification.
        if (MellatraNotification != null)
        {
            notification = MellatraNotification;
            MellatraNotification = null;
        }
        else if (OpenFileNotification != null)
        {
            notification = OpenFileNotification;
            OpenFileNotification = null;
        }
        else if (LocalNotification != null)
        {
            notification = LocalNotification;
            LocalNotification = null;
        }

        AppContext.Current.MainViewModel.Startup(notification);
    }

    /// <summary>
    /// The view model already exists, so the stored touch info is reset and any static notification
    /// is dispatched at once.
    /// </summary>
    private void Resume()
    {
        ServiceManager.AnalyticsService.StartLoadTime("JalneTiaResume");
        SendEventOnActivityInitialize();
        RegisterTouchInfo(null);
        HandleReceivedNotification();
    }

    private void HandleReceivedNotification()
    {
        // Each call handles only the first non-null slot and clears it. Calling it again processes
        // the next slot.
        if (MellatraNotification != null)
        {
            AppContext.GetService<INotificationHandler>().ReceivedNotificationAsync(MellatraNotification);
            MellatraNotification = null;
            return;
        }

        if (OpenFileNotification != null)
        {
            AppContext.Current.MainViewModel!.ReceivedOpenFileNotification(OpenFileNotification);
            OpenFileNotification = null;
            return;
        }

        if (LocalNotification != null)
        {
            AppContext.Current.MainViewModel!.ReceivedLocalNotificationTapped(LocalNotification);
            LocalNotification = null;
        }
    }

    private void ProcessSharedFile()
    {
        // The processor receives the pending URI and the content resolver. Its callback stores the
        // resulting open-file notification and dispatches it through the common path.
        _fileNotificationProcessor?.ProcessFile(_sharedFileToProcess!, ContentResolver!, openFileNotification =>
        {
            OpenFileNotification = openFileNotification;
            HandleReceivedNotification();
        });

        _sharedFileToProcess = null;
    }

    private void ProcessNotification()
    {
        if (_pendingNotification == null)
        {
            return;
        }

        // Moving the notification into the static slot lets HandleReceivedNotification treat it
        // like any other. The pending field is cleared only after dispatch.
        MellatraNotification = _pendingNotification;
        HandleReceivedNotification();
        _pendingNotification = null;
    }

    private void ProcessAppLink()
    {
        if (string.IsNullOrEmpty(_appLinkToProcess))
        {
            return;
        }

        // App links skip the static slots and go straight to the view model.
        AppContext.Current.MainViewModel!.TriggerHandleLinkUrl(_appLinkToProcess);
        _appLinkToProcess = null;
    }

    private void ProcessLocalNotification()
    {
        if (_pendingLocalNotification == null)
        {
            return;
        };

        LocalNotification = _pendingLocalNotification;
        HandleReceivedNotification();
        _pendingLocalNotification = null;
    }

    public void StartActivityForResult(Intent intent, int requestCode, Action<Result, Intent> action)
    {
        // OnActivityResult invokes this callback for whatever request finishes next.
        _activityResultCallback = action;
        StartActivityForResult(intent, requestCode);
    }

    /// <summary>
    /// The task completes only when OnActivityResult invokes the callback. A non-Ok result yields
    /// an empty array.
    /// </summary>
    public Task<Uri[]> StartActivityForResultAsync(Intent intent, int requestCode)
    {
        var tcs = new TaskCompletionSource<Android.Net.Uri[]>();

        StartActivityForResult(intent, requestCode, (resultCode, resultIntent) =>
        {
            var fileUriList = new List<Android.Net.Uri>();

            if (resultCode == Result.Ok)
            {
                var clipData = resultIntent.ClipData;
                var uri = resultIntent.Data;

                // Without ClipData, the single Data URI is used; if that is missing too, the
                // request intent's Data is used. With ClipData, for example a three-item
                // multi-select, each non-null item adds its URI, giving three entries.
                if (clipData == null && uri != null)
                {
                    fileUriList.Add(uri);
                }
                else if (clipData == null)
                {
                    fileUriList.Add(intent.Data!);
                }
                else
                {
                    for (int i = 0; i < clipData.ItemCount; i++)
                    {
                        ClipData.Item? item = clipData.GetItemAt(i);

                        if (item != null)
                        {
                            fileUriList.Add(item.Uri!);
                        }
                    }
                }
            }

            tcs.SetResult(fileUriList.ToArray());
        });

        return tcs.Task;
    }

    /// <summary>
    /// A non-workspace page, or a workspace with more than one view, is handled by
    /// HandleBackPressed in modal mode. A single-view workspace is handled here and ends in true.
    /// </summary>
    private async Task<bool> HandleModalBackPressedAsync(Page currentPage)
    {
        if (currentPage is not IWorkspace workspace || workspace.Views.Length > 1)
        {
            return HandleBackPressed(currentPage, true);
        }

        var currentView = workspace.Views.LastOrDefault();
        _ = currentView?.ViewModel;

        if (currentView is FlyoutPage flyoutPage && flyoutPage.Flyout is IFlyoutListView flyoutListView)
        {
            // For a flyout, back acts on the detail workspace's current view and never dismisses
            // the modal.
            var workspaceToPop = flyoutListView.GetDetailWorkspaceFunc.Invoke();

            // Returns true when there is no detail workspace or its current view is not a Page.
            // Otherwise it returns what HandleBackPressed reports for that page.
            return workspaceToPop?.CurrentView is not Page page || HandleBackPressed(page, true);
        }

        // A custom view may handle the back button itself (the login page closes as its toolbar back does), as in HandleBackPressed.
        if (currentView is Page customPage and not NativeContentPage && customPage.SendBackButtonPressed())
        {
            return true;
        }

        // Reached only when nothing above consumed the press, so the whole modal is closed.
        await ServiceManager.Current.UserInterfaceService.DismissModalViewAsync(this, TransitionAnimation.Slide).ConfigureAwait(true);
        return true;
    }

    /// <summary>
    /// Returns false only when nothing consumed the press, which makes OnBackPressed send the task
    /// to the background.
    /// </summary>
    private bool HandleBackPressed(Page currentPage, bool isModal = false)
    {
        if (currentPage is not IWorkspace workspace)
        {
            // A native page with its own workspace pops from that workspace.
            if (currentPage is NativeContentPage nativeContentPage && nativeContentPage.ViewModel?.Workspace != null)
            {
                return nativeContentPage.ViewModel.Workspace.PopView(this, TransitionAnimation.Slide);
            }

            // A null page yields false.
            return currentPage?.SendBackButtonPressed() ?? false;
        }

        // A non-modal workspace at its root view, for example with one view, has nothing to pop.
        // In modal mode the root view is popped instead.
        if (workspace.Views.Length <= 1 && !isModal)
        {
            return false;
        }

        var topView = workspace.Views.LastOrDefault() as Page;

        // If the topView is not a NativeContentPage, it means it's a custom view and may handle the back button pressed event
        if (topView != null && topView is not NativeContentPage)
        {
            return topView.SendBackButtonPressed();
        }

        // Standard native pages are popped by the workspace itself.
        workspace.PopView(this, TransitionAnimation.Slide);
        return true;
    }

    /// <summary>
    /// Checks run in order: a WorkshopView on top of the navigation stack is treated as non-modal,
    /// a navigation page in the main page's modal stack goes through modal handling, and anything
    /// else takes the plain path.
    /// </summary>
    public override async void OnBackPressed()
    {
        var pageManager = AppContext.GetService<IPageManager>();
        var currentNavigationPage = pageManager.GetCurrentNavigationPage();
        bool backHandled;

        if (currentNavigationPage.Navigation.NavigationStack.LastOrDefault() is WorkshopView workshopView)
        {
            backHandled = HandleBackPressed(workshopView);
        }
        else if ((MauiApplication.Current.Application as Microsoft.Maui.Controls.Application)?.MainPage?.Navigation.ModalStack.Any(page => page == currentNavigationPage) == true)
        {
            // ConfigureAwait(true) resumes on the UI context, so MoveTaskToBack below runs on the
            // main thread.
            backHandled = await HandleModalBackPressedAsync(currentNavigationPage).ConfigureAwait(true);
        }
        else
        {
            backHandled = HandleBackPressed(currentNavigationPage);
        }

        if (backHandled)
        {
            return;
        }

        // Moves the task to the background, so the activity is kept rather than finished.
        MoveTaskToBack(true);
    }

    protected override void OnActivityResult(int requestCode, Result resultCode, Intent? data)
    {
        // NativeMedia handles only results it recognises.
        if (NativeMedia.Platform.CheckCanProcessResult(requestCode, resultCode, data))
        {
            NativeMedia.Platform.OnActivityResult(requestCode, resultCode, data);
        }

        base.OnActivityResult(requestCode, resultCode, data);

        // The stored callback runs once for any request code and is then cleared.
        if (_activityResultCallback != null)
        {
            _activityResultCallback?.Invoke(resultCode, data!);
            _activityResultCallback = null;
        }
    }

    /// <summary>
    /// Payloads are captured first. HandleReceivedNotification then dispatches a slot that was
    /// already set, while the new payloads are dispatched in the OnResume that follows the new
    /// intent.
    /// </summary>
    protected override void OnNewIntent(Intent? intent)
    {
        base.OnNewIntent(intent);

        CaptureAppLink(intent!);
        ProcessNotification(intent!);
        ProcessSharedFile(intent!);
        ProcessLocalNotification(intent!);
        HandleReceivedNotification();
    }

    private void CaptureAppLink(Intent intent)
    {
        // API 33 and later use the typed overload and older versions the untyped one. A non-Uri
        // value becomes null, and a missing extra keeps any link captured earlier.
        var appLinkUrl = OperatingSystem.IsAndroidVersionAtLeast(33) ? intent.GetParcelableExtra("APP_LINK_URL", Class.FromType(typeof(Uri))) as Uri : intent.GetParcelableExtra("APP_LINK_URL") as Uri;

        if (appLinkUrl != null)
        {
            _appLinkToProcess = appLinkUrl.ToString();
        }
    }

    private void ProcessSharedFile(Intent intent)
    {
        // Unlike CaptureAppLink, this overwrites the pending URI with null when the extra is
        // absent. The key matches SendToActivity.SharedFileUri.
        _sharedFileToProcess = OperatingSystem.IsAndroidVersionAtLeast(33) ? intent.GetParcelableExtra("SHARED_FILE_URI", Class.FromType(typeof(Uri))) as Uri : intent.GetParcelableExtra("SHARED_FILE_URI") as Uri;
    }

    private void ProcessNotification(Intent intent)
    {
        var notificationType = intent.GetStringExtra("notification_type");
        var notificationAlert = intent.GetStringExtra("notification_alert");
        var notificationIdentifier = intent.GetStringExtra("notification_identifier");
        var notificationSubIdentifier = intent.GetStringExtra("notification_subidentifier");
        var notificationJobCount = intent.GetIntExtra("number_of_new_jobs", 0);
        var notificationEnquiryCount = intent.GetIntExtra("number_of_todo_enquiries", 0);
        var type = intent.GetStringExtra("type");
        var subtype = intent.GetIntExtra("subtype", 0);

        // Requires a type and an alert, plus either a GUID identifier or an activation type. When
        // parsing fails, parsedIdentifier is Guid.Empty.
        if (string.IsNullOrEmpty(notificationType)
            || string.IsNullOrEmpty(notificationAlert)
            || (!Guid.TryParse(notificationIdentifier, out var parsedIdentifier) && !NotificationProcessor.IsActivationNotification(type)))
        {
            return;
        }

        // A missing or invalid sub-identifier leaves Guid.Empty.
        Guid.TryParse(notificationSubIdentifier, out var parsedSubIdentifier);

        switch (notificationType)
        {
            case "job_notification":
                // This is reached only when the identifier parsed or the type is an activation
                // type. Without a type it is a plain job notification.
                if (type != null && type.StartsWith("ScheduleItem"))
                {
                    // Missing or unparsable times become DateTime.MinValue.
                    DateTime.TryParse(intent.GetStringExtra("appointment_start_time"), out var startTime);
                    DateTime.TryParse(intent.GetStringExtra("appointment_end_time"), out var endTime);
                    _pendingNotification = new ScheduleItemNotification(notificationAlert, parsedIdentifier, parsedSubIdentifier, startTime, endTime);
                }
                else if (type != null && type.StartsWith("TaskItem"))
                {
                    _pendingNotification = new TaskItemNotification(notificationAlert, parsedIdentifier);
                }
                else
                {
                    _pendingNotification = new JobNotification(notificationAlert, parsedIdentifier, parsedSubIdentifier);
                }
                break;

            case "enquiry_notification":
                _pendingNotification = new EnquiryNotification(notificationAlert, parsedIdentifier);
                break;

            default:
                // Unknown notification types become a plain notification that does not update the
                // badge.
                _pendingNotification = new MellatraNotification(notificationAlert) { ShouldUpdateBadge = false };
                break;
        }

        // The raw type and subtype are kept on whichever notification was built. The subtype is 0
        // when absent.
        _pendingNotification.NotificationType = type;
        _pendingNotification.NotificationSubtype = subtype;
    }

    private void ProcessLocalNotification(Intent intent)
    {
        var type = intent.GetStringExtra(LocalNotificationKeys.Type);
        // Only Type is required. Id, title and message may be null.
        if (string.IsNullOrEmpty(type))
        {
            return;
        }

        var id = intent.GetStringExtra(LocalNotificationKeys.Id);
        var title = intent.GetStringExtra(LocalNotificationKeys.Title);
        var message = intent.GetStringExtra(LocalNotificationKeys.Message);

        _pendingLocalNotification = new LocalNotification
        {
            Id = id,
            Type = type,
            Title = title,
            Message = message
        };
    }

    public void UpdateBadgeCount(NotificationData? notificationData)
    {
        // Nothing is shown without notification data or an active session.
        if (notificationData == null || AppContext.Current.UserSettings.SessionID == null)
        {
            return;
        }

        ServiceManager.Current.ThreadingService.BeginInvokeOnMainThread(() =>
        {
            // Only positive counts overwrite the stored badges, so a zero keeps the previous
            // value. With 3 new jobs and a previous enquiry badge of 2, the icon shows 3 + 2 = 5.
            if (notificationData.NumberOfNewJobs > 0)
            {
                ServiceManager.Current.UserInterfaceService.NewJobBadgeNumber = notificationData.NumberOfNewJobs;
            }

            if (notificationData.NumberOfToDoEnquiries > 0)
            {
                ServiceManager.Current.UserInterfaceService.NewEnquiryBadgeNumber = notificationData.NumberOfToDoEnquiries;
            }

            var total = ServiceManager.Current.UserInterfaceService.NewJobBadgeNumber;
            total += ServiceManager.Current.UserInterfaceService.NewEnquiryBadgeNumber;

            ServiceManager.Current.UserInterfaceService.ApplicationIconBadgeNumber = total;
        });
    }

    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
    {
        // MAUI's permission handling runs before the event, so its awaiters complete first.
        Microsoft.Maui.ApplicationModel.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        Tuple<int, string[], Permission[]> results = Tuple.Create(requestCode, permissions, grantResults!)!;
        OnRequestPermissionResults?.Invoke(this, results);
    }

    public static void RegisterTouchInfo(TouchInfo touchInfo)
    {
        LastTouchInfo = touchInfo;
    }

    public override bool DispatchTouchEvent(MotionEvent? ev)
    {
        // Only touch-down events do extra work. All other events pass straight through.
        if (ev?.Action != MotionEventActions.Down)
        {
            return base.DispatchTouchEvent(ev);
        }

        // LastTouchInfo is read after dispatch, so a touch registered while this event is being
        // dispatched is already visible.
        var result = base.DispatchTouchEvent(ev);

        if (LastTouchInfo?.View is Button)
        {
            // Focus is cleared only when the last touched view is a Button.
            ViewHelper.ClearFocusOnTouchOutsideEditText(Window!, ev);
        }

        return result;
    }
}
