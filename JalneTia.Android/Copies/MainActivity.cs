/*
 * Runs the whole Xamarin.Forms app inside one Android activity and ties the long-lived view models
 * to whichever activity instance is current. When AppContext has no main view model yet, OnCreate
 * builds one and its view. Otherwise it rebuilds every view of the main, modal and popover
 * workspaces on the new activity. Launch, share, app-link and push intents are first read into
 * fields by OnCreate and OnNewIntent, then turned into notifications and handed to MainViewModel
 * in OnResume. The static members (Instance, IsActive, the pending notifications, LastTouchInfo)
 * outlive an activity instance and are read by the service classes that follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using EasyCoachMark;
using Lottie.Forms.Droid;
using SegmentedControl.FormsPlugin.Android;
using JalneTia.Common;
using JalneTia.Common.Analytics;
using JalneTia.Common.Constants;
using JalneTia.Common.Helpers;
using JalneTia.Common.ServiceInterfaces;
using JalneTia.Common.UI.ViewModels;
using JalneTia.Common.UI.Views;
using JalneTia.Implementations;
using JalneTia.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Android.Views.InputMethods;
using Android.Net;
using AndroidX.Core.View;

namespace JalneTia
{
    [Activity(Label = "Mellatra", MainLauncher = true, LaunchMode = LaunchMode.SingleTask, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard, WindowSoftInputMode = SoftInput.AdjustResize)]
    public class MainActivity : AppCompatActivity
    {
        public readonly string SharedPreferenceFileName = "com.mellatrahq.jalnetia";

        /// <summary>
        /// Holds one pending result handler: a second StartActivityForResult call replaces the
        /// first, and OnActivityResult uses and clears it.
        /// </summary>
        private Action<Result, Intent> _activityResultCallback;
        /// <summary>
        /// Static, so one processor serves every activity instance in the process.
        /// </summary>
        private static FileNotificationProcessor _fileNotificationProcessor;
        /// <summary>
        /// Intent data captured by OnCreate or OnNewIntent and held until OnResume turns it into a
        /// notification or link request.
        /// </summary>
        private Android.Net.Uri _sharedFileToProcess;
        private MellatraNotification _pendingNotification;
        private string _appLinkToProcess;

        /// <summary>
        /// Notifications waiting for MainViewModel; static so a notification set while no view
        /// model could take it survives into the next Startup or Resume.
        /// </summary>
        private static MellatraNotification MellatraNotification { get; set; }

        private static OpenFileNotification OpenFileNotification { get; set; }

        static MainActivity()
        {
            IsActive = false;
            MellatraNotification = null;
            OpenFileNotification = null;
            _fileNotificationProcessor = new FileNotificationProcessor();
            // Sets the app language from the current thread culture's two-letter code, for example
            // "en", once per process.
            LanguageHelper.SetLanguage(System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName);
        }

        public event EventHandler<Tuple<int, string[], Permission[]>> OnRequestPermissionResults;

        public static bool IsActive { get; private set; }

        public static TouchInfo LastTouchInfo { get; private set; }

        public static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            // Set before base.OnCreate so code run during the rest of creation can already reach
            // this activity through Instance.
            Instance = this;

            base.OnCreate(bundle);
            AndroidECCanvasFactory.Context = this;
            ECFactory.CanvasFactory = new AndroidECCanvasFactory();
            Xamarin.Forms.Forms.SetFlags("Brush_Experimental");

            Xamarin.Forms.Forms.Init(this, bundle);
            Xamarin.Essentials.Platform.Init(this, bundle);

            SegmentedControlRenderer.Init();
            AnimationViewRenderer.Init();

            // Must run after the Forms, Essentials and renderer init calls above, because it
            // creates or restores Forms-backed views.
            Initialize();

            Window.SetSoftInputMode(SoftInput.AdjustResize);

            // Process file share and notification intents again in case a
            //  file share intent kicked off the app.
            ProcessSharedFile(this.Intent);
            // These only store the intent data; OnResume, which Android runs after OnCreate, does
            // the actual processing.
            ProcessNotification(this.Intent);
            CaptureAppLink(this.Intent);

            // The disabled case is given no action, so the service is only initialised when the
            // feature is on.
            FeatureToggleHelper.IfFeatureEnabled(Feature.CaldeTra, () =>
            {
                ServiceManager.Current.CaldeTraService.Init();
            }, default(Action));
        }

        private void Initialize()
        {
            // A surviving main view model means the process outlived the previous activity, so its
            // views are moved here instead of being rebuilt from scratch.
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
        /// Reports through analytics how the activity came up, and swallows every exception so
        /// analytics can never break startup.
        /// </summary>
        private void SendEventOnActivityInitialize()
        {
            try
            {
                var category = "App_Activity_Killed";
                var action = "InitializeApp";

                var label = AppContext.Current.MainViewModel == null ? "Initialize View" : "Restore Views";

                var isInMultiWindow = false;

                // IsInMultiWindowMode exists only from API level 24 (Android 7.0), so older
                // devices are treated as not in multi-window.
                if ((int)Build.VERSION.SdkInt >= 24)
                {
                    if (IsInMultiWindowMode)
                    {
                        isInMultiWindow = true;
                    }
                }

                // A fresh start outside multi-window sends no event. Example: a restore while
                // split-screen sends "Restore Views [MultiWindow]".
                if (AppContext.Current.MainViewModel == null && !isInMultiWindow)
                {
                    return;
                }

                var newLabel = isInMultiWindow ? label + " [MultiWindow]" : label;

                ServiceManager.Current.AnalyticsService.SendEvent(category, action, newLabel, 0f);
            }
            catch
            {
            }
        }

        protected override void OnPause()
        {
            // The flag is cleared before the tracking method is updated, so anything that reads
            // IsActive during the update already sees the app as backgrounded.
            IsActive = false;
            App.Current.UpdateLocationServiceTrackingMethod();
            UserActionLog.Instance.LogAction(UserAction.Create("***To Background***", string.Empty));

            base.OnPause();
        }

        protected override void OnResume()
        {
            base.OnResume();

            UserActionLog.Instance.LogAction(UserAction.Create("***To Foreground***", string.Empty));
            // Mirrors OnPause: the flag is set before the tracking update runs.
            IsActive = true;
            App.Current.UpdateLocationServiceTrackingMethod();

            // Process file share and notification intents that have been saved.
            ProcessSharedFile();
            // Shared file first, then push notification, then app link. HandleReceivedNotification
            // delivers a Mellatra notification ahead of an open-file one.
            ProcessNotification();
            ProcessAppLink();

            AppContext.Current.MainViewModel.UpdateSettings();

            AppContext.Current.MainViewModel?.NotifyAppActivated();
        }

        protected override void OnDestroy()
        {
            ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
            base.OnDestroy();
        }

        private void Startup()
        {
            // The service manager must exist before analytics, the stopwatch or any view model is
            // created.
            ServiceManager.SetupCurrentServiceManager(new MonoDroidServiceManager(this));
            SendEventOnActivityInitialize();
            ServiceManager.StopwatchService.StartCapture();

            MainView mainView;
            var mainViewModel = CreateMainViewObjects(out mainView);
            AppContext.Current.MainViewModel = mainViewModel;
            SetContentView(mainView);

            object notification = null;

            // A stored push notification wins over a stored open-file notification. Only one is
            // passed to Startup, and the other stays for a later HandleReceivedNotification.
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

            AppContext.Current.MainViewModel.Startup(notification);
        }

        private static MainViewModel CreateMainViewObjects(out MainView mainView)
        {
            var mainViewModel = new MainViewModel();
            mainView = (MainView)mainViewModel.View;
            return mainViewModel;
        }

        private void ClearFragments()
        {
            var fragmentManager = this.SupportFragmentManager;
            foreach (var fragment in fragmentManager.Fragments)
            {
                fragmentManager.PopBackStack();
            }
        }

        /// <summary>
        /// The view model keeps state across activities while its Android view belongs to the old
        /// one. The old view is disposed and the view model's View is read again for the view shown
        /// here, carrying over the ShowOnlyWorkspace setting.
        /// </summary>
        private void RestoreMainView()
        {
            var previousMainView = (MainView)AppContext.Current.MainViewModel.View;
            var showOnlyWorkspace = previousMainView.ShowOnlyWorkspace;
            previousMainView.Dispose();
            var mainView = (MainView)AppContext.Current.MainViewModel.View;
            mainView.ShowOnlyWorkspace = showOnlyWorkspace;
            mainView.RestoreView();

            // Moves every view of the old workspace onto the new main view's workspace before it
            // becomes the content view.
            RestoreWorkspace(previousMainView.Workspace, mainView.Workspace, null);

            SetContentView(mainView);
        }

        private IUserInterfaceService RestoreUserInterfaceService()
        {
            ((MonoDroidServiceManager)ServiceManager.Current).UpdateContext(this);
            return ServiceManager.UserInterfaceService;
        }

        private void CleanOldViews(IUserInterfaceService interfaceService)
        {
            // Only modal views implementing IDisposable are disposed. Popover views are left as
            // they are.
            foreach (var modalView in interfaceService.ModalViews)
            {
                (modalView as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// A view model without a workspace borrows the main workspace for presentation. Its
        /// workspace restore is then skipped and the loop goes on to the next modal view.
        /// </summary>
        private void RestoreModalViews(IView[] modalViews, IUserInterfaceService userInterfaceService, ViewPresentationStyle presentationStyle)
        {
            foreach (var modalView in modalViews)
            {
                var viewModel = modalView.ViewModel;
                // Reading View again after the old views were disposed gives the view that is
                // presented on this activity.
                var view = viewModel.View;

                var oldWorkspace = viewModel.Workspace;

                var hasWorkspace = true;

                if (viewModel.Workspace == null)
                {
                    hasWorkspace = false;
                    var mainView = AppContext.Current.MainViewModel.View as MainView;

                    if (mainView != null)
                    {
                        viewModel.Workspace = mainView.Workspace;
                    }
                }

                // Only Popover and Modal are presented. Any other style skips presentation but
                // still restores the workspace.
                switch (presentationStyle)
                {
                    case ViewPresentationStyle.Popover:
                        userInterfaceService.PresentPopover(viewModel.View, false, false);
                        break;
                    case ViewPresentationStyle.Modal:
                        userInterfaceService.PresentModalView(viewModel.View, TransitionAnimation.None);
                        break;
                }

                if (!hasWorkspace)
                {
                    continue;
                }

                RestoreModalWorkspace(viewModel, oldWorkspace);
            }
        }

        /// <summary>
        /// Restores the modal workspace.
        /// </summary>
        /// <param name="viewModel">The view model associated with the modal view.</param>
        /// <param name="oldWorkspace">The workspace that the view was previously on.</param>
        private void RestoreModalWorkspace(ViewModel viewModel, IWorkspace oldWorkspace)
        {
            var restoredViews = new Queue<IView>();
            var newWorkspace = viewModel.Workspace;

            foreach (var view in oldWorkspace.Views)
            {
                if (view.ViewModel != viewModel)
                {
                    // The old view is disposed and popped without animation. Its view model is
                    // then asked again for a view when it is pushed below.
                    view.Dispose();
                    oldWorkspace.PopView(view.ViewModel, TransitionAnimation.None);
                    restoredViews.Enqueue(view);
                }
            }

            while (restoredViews.Any())
            {
                var restoredView = restoredViews.Dequeue();

                var restoredViewModel = restoredView.ViewModel;

                var view = restoredViewModel.View;

                newWorkspace.PushView(view, TransitionAnimation.None);
                // Pushes without animation, then lets the view model refill the new view from its
                // kept data.
                restoredViewModel.RestoreViewData();
            }
        }

        private void Resume()
        {
            SendEventOnActivityInitialize();

            // Clears the last touch, which belonged to a view of the previous activity.
            RegisterTouchInfo(null);

            RestoreMainView();

            var interfaceService = ServiceManager.UserInterfaceService;

            var userInterfaceService = RestoreUserInterfaceService();

            CleanOldViews(interfaceService);

            // Modal views are restored before popovers. Both lists come from the service read
            // before it was repointed to this activity.
            RestoreModalViews(interfaceService.ModalViews, userInterfaceService, ViewPresentationStyle.Modal);
            RestoreModalViews(interfaceService.PopoverViews, userInterfaceService, ViewPresentationStyle.Popover);

            HandleReceivedNotification();
        }

        /// <summary>
        /// Recursively rebuilds a workspace on a new activity. Every view in oldWorkspace must be a
        /// MonoDroidView, or the foreach cast throws InvalidCastException. Each view model is
        /// retargeted to the new workspace, its old view disposed, and its fresh view pushed
        /// without animation and given its data back.
        /// </summary>
        private void RestoreWorkspace(IWorkspace oldWorkspace, IWorkspace newWorkspace, IWorkspace newDetailWorkspace)
        {
            foreach (MonoDroidView monoView in oldWorkspace.Views)
            {
                var viewModel = monoView.ViewModel;
                viewModel.Workspace = newWorkspace;
                viewModel.DetailWorkspace = newDetailWorkspace;

                monoView.Dispose();

                var view = viewModel.View;

                if (view is MonoDroidView ev)
                {
                    ev.RestoreView();
                }

                // For a master-detail container, the master's views get the new detail workspace
                // as their detail workspace, the detail's views get none, and the new view must
                // also be a container.
                if (monoView is IMasterDetailWorkspaceContainer masterDetailContainer)
                {
                    var newMasterDetailContainer = (IMasterDetailWorkspaceContainer)view;
                    RestoreWorkspace(masterDetailContainer.MasterWorkspace, newMasterDetailContainer.MasterWorkspace, newMasterDetailContainer.DetailWorkspace);

                    RestoreWorkspace(masterDetailContainer.DetailWorkspace, newMasterDetailContainer.DetailWorkspace, null);
                }

                newWorkspace.PushView(view, TransitionAnimation.None);

                viewModel.RestoreViewData();
            }
        }

        /// <summary>
        /// Delivers at most one stored notification per call, push before open-file, and clears
        /// only the one delivered.
        /// </summary>
        private void HandleReceivedNotification()
        {
            if (MellatraNotification != null)
            {
                AppContext.Current.MainViewModel.ReceivedNotification(MellatraNotification);
                MellatraNotification = null;
            }
            else if (OpenFileNotification != null)
            {
                AppContext.Current.MainViewModel.ReceivedOpenFileNotification(OpenFileNotification);
                OpenFileNotification = null;
            }
        }

        private void ProcessSharedFile()
        {
            // The callback stores the file notification statically and delivers it at once if
            // nothing else is pending first.
            _fileNotificationProcessor.ProcessFile(
                _sharedFileToProcess,
                ContentResolver,
                openFileNotification =>
                {
                    OpenFileNotification = openFileNotification;
                    HandleReceivedNotification();
                });

            // Cleared after each pass so the same shared file is not processed on the next resume.
            _sharedFileToProcess = null;
        }

        private void ProcessNotification()
        {
            if (_pendingNotification == null)
            {
                return;
            }

            MellatraNotification = _pendingNotification;
            HandleReceivedNotification();
            // Cleared only after delivery, so a notification arriving during delivery can be
            // overwritten.
            _pendingNotification = null;
        }

        private void ProcessAppLink()
        {
            if (string.IsNullOrEmpty(_appLinkToProcess))
            {
                return;
            }

            // Each captured link is handled once, then dropped.
            AppContext.Current.MainViewModel.TriggerHandleLinkUrl(_appLinkToProcess);

            _appLinkToProcess = null;
        }

        /// <summary>
        /// Pairs a launch with the result handler the caller needs. Only the latest handler is
        /// kept.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode, Action<Result, Intent> action)
        {
            _activityResultCallback = action;
            StartActivityForResult(intent, requestCode);
        }

        /// <summary>
        /// The Forms view gets first chance at back. Next the detail stack of a master-detail view
        /// is popped if it has more than one view, then the main workspace. With one view left, the
        /// task moves to the background instead of finishing the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            var workspace = AppContext.Current.MainViewModel.Workspace;
            var currentView = workspace.CurrentView;

            if (currentView is MonoDroidFormsView monoDroidFormsView)
            {
                monoDroidFormsView.OnBackButtonPressedOnWorkspace();
                return;
            }

            if (currentView is IMasterDetailWorkspaceContainer monoDroidPairView
                && monoDroidPairView.DetailWorkspace.Views.Length > 1)
            {
                monoDroidPairView.DetailWorkspace.PopView(this, TransitionAnimation.BackByModal);
            }
            else if (workspace.Views.Length > 1)
            {
                workspace.PopView(this, TransitionAnimation.BackByModal);
            }
            else
            {
                MoveTaskToBack(true);
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Any result goes to the stored handler whatever its request code, then the handler is
            // dropped so it runs once.
            if (_activityResultCallback != null)
            {
                _activityResultCallback(resultCode, data);
                _activityResultCallback = null;
            }
        }

        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            // Captures the new intent's data. The push notification and shared file are still
            // delivered in the OnResume that Android runs after OnNewIntent, while
            // HandleReceivedNotification here delivers any already stored static notification.
            CaptureAppLink(intent);
            ProcessNotification(intent);
            ProcessSharedFile(intent);
            HandleReceivedNotification();
        }

        private void CaptureAppLink(Intent intent)
        {
            // Only a Uri extra is taken; otherwise any earlier captured link is kept.
            if (intent.GetParcelableExtra(AppLinkActivity.AppLinkURL) is Android.Net.Uri appLinkURL)
            {
                _appLinkToProcess = appLinkURL.ToString();
            }
        }

        private void ProcessSharedFile(Intent intent)
        {
            // Overwrites the field even when the extra is missing, so an intent without a shared
            // file clears one not yet processed.
            _sharedFileToProcess = intent.GetParcelableExtra(SendToActivity.SharedFileURI) as Android.Net.Uri;
        }

        private void ProcessNotification(Intent intent)
        {
            var notificationType = intent.GetStringExtra("notification_type");
            var message = intent.GetStringExtra("notification_alert");
            var id = intent.GetStringExtra("notification_identifier");
            var subId = intent.GetStringExtra("notification_subidentifier");
            var numberOfNewJobs = intent.GetIntExtra("number_of_new_jobs", 0);
            var numberOfToDoEnquiries = intent.GetIntExtra("number_of_todo_enquiries", 0);
            var type = intent.GetStringExtra("type");

            // The type, alert and identifier extras are all required, and the identifier must
            // parse to a non-empty Guid; otherwise nothing is stored.
            if (string.IsNullOrEmpty(notificationType)
                || string.IsNullOrEmpty(message)
                || string.IsNullOrEmpty(id))
            {
                return;
            }
            else
            {
                Guid.TryParse(id, out var guid);

                if (guid == Guid.Empty)
                {
                    return;
                }
            }

            // A missing or unparsable sub-identifier gives Guid.Empty rather than rejecting the
            // notification.
            Guid.TryParse(subId, out var subGuid);

            switch (notificationType)
            {
                case "job_notification":
                    // A job notification without a "type" extra is treated as a plain job
                    // notification.
                    if (type != null && type.StartsWith("ScheduleItem"))
                    {
                        // Unparsable times become DateTime.MinValue. Example: type
                        // "ScheduleItemMoved" gives a schedule item notification carrying that
                        // type, while any other type or no type gives a JobNotification.
                        DateTime.TryParse(intent.GetStringExtra("appointment_start_time"), out var appointmentStartTime);
                        DateTime.TryParse(intent.GetStringExtra("appointment_end_time"), out var appointmentEndTime);

                        _pendingNotification = new ScheduleItemNotification(
                            message, guid, subGuid, appointmentStartTime, appointmentEndTime)
                        {
                            NotificationType = type
                        };
                    }
                    else
                    {
                        _pendingNotification = new JobNotification(message, guid, subGuid);
                    }
                    break;
                // Unknown notification types fall through, leaving any earlier pending
                // notification in place.
                case "enquiry_notification":
                    _pendingNotification = new EnquiryNotification(message, guid);
                    break;
            }
        }

        public void UpdateBadgeCount(NotificationData notificationData)
        {
            if (notificationData == null)
            {
                return;
            }

            // Badge properties are UI state, so they are changed on the main thread.
            ServiceManager.Current.ThreadingService.BeginInvokeOnMainThread(() =>
            {
                // Counts only overwrite when positive, so zero keeps the last value. Example: 3
                // new jobs, enquiries 0 with a stored 2, enquiries available: the icon shows 5.
                if (notificationData.NumberOfNewJobs > 0)
                {
                    ServiceManager.Current.UserInterfaceService.NewJobBadgeNumber = notificationData.NumberOfNewJobs;
                }

                if (notificationData.NumberOfToDoEnquiries > 0)
                {
                    ServiceManager.Current.UserInterfaceService.NewEnquiryBadgeNumber = notificationData.NumberOfToDoEnquiries;
                }

                var badgeNumber = ServiceManager.Current.UserInterfaceService.NewJobBadgeNumber;

                if (FeatureToggleHelper.IsEnquiriesAvailable())
                {
                    badgeNumber += ServiceManager.Current.UserInterfaceService.NewEnquiryBadgeNumber;
                }

                ServiceManager.Current.UserInterfaceService.ApplicationIconBadgeNumber = badgeNumber;
            });
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Xamarin.Essentials gets the result first so its pending permission requests
            // complete, then subscribers receive code, permissions and results as one tuple.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            var args = new Tuple<int, string[], Permission[]>(requestCode, permissions, grantResults);
            OnRequestPermissionResults?.Invoke(this, args);
        }

        public static void RegisterTouchInfo(TouchInfo touchInfo)
        {
            LastTouchInfo = touchInfo;
        }

        /// <summary>
        /// Only touch-down events get extra handling, and only after the normal dispatch has run.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action != MotionEventActions.Down)
            {
                return base.DispatchTouchEvent(ev);
            }

            var result = base.DispatchTouchEvent(ev);

            // When the last registered touch was on a Button, focus is cleared if the touch lies
            // outside an edit text.
            if (LastTouchInfo != null && LastTouchInfo.View is Button)
            {
                ViewHelper.ClearFocusOnTouchOutsideEditText(Window, ev);
            }

            return result;
        }
    }
}
