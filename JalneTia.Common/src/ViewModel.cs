/*
 * Base view model that runs one screen's lifecycle. It creates its view lazily through the
 * user-interface service and shows it by pushing it onto a workspace or presenting it as a modal,
 * sheet or popover. It records the chosen PresentationStyle so the close paths can pick the
 * matching dismissal. There is one stopwatch per capture type. Presenting starts the view timer,
 * LoadDefaultData starts the data timer and the busy indicator starts the screen timer, and each
 * is stopped and reported once. Subclasses hook in through protected virtual On* methods. The
 * class also wraps dialogs, thread dispatch, analytics, the overdue-subscription check and the
 * signup-data request.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using JalneTia;
using JalneTia.Common;
using Mellatra.Core.Application.Jobs;
using Mellatra.Core.Application.Navigation.Enumerations;
using JalneTia.Common.Application.Company.Extensions;
using JalneTia.Common.Application.Extensions;
using JalneTia.Common.Params;
using JalneTia.Common.Results;

#endregion

#pragma warning disable CS0067

namespace JalneTia
{
    public class ViewModel : ValidationObject
    {
        /// <summary>
        /// Empty until ViewModelId is first read; after that the same Guid is returned for the life
        /// of the instance.
        /// </summary>
        private Guid? _viewModelId;
        /// <summary>
        /// Measures time from a present or push until ShowView.
        /// </summary>
        private readonly Stopwatch _viewLoadTimer;
        /// <summary>
        /// Measures time from LoadDefaultData until EndLoadingAnalytics.
        /// </summary>
        private readonly Stopwatch _dataLoadTimer;
        /// <summary>
        /// Measures time while the deprecated busy indicator is shown.
        /// </summary>
        private readonly Stopwatch _screenLoadTimer;
        /// <summary>
        /// Makes sure OnViewLoaded runs only on the first ShowView.
        /// </summary>
        private bool _loaded;
        private string _screenName;
        private bool _isLoading;

        public EventHandler<List<ValidationResult>> OnServerValidationFailed;

        public Guid ViewModelId
        {
            get
            {
                // GetValueOrDefault yields Guid.Empty when no id exists yet, but that value is
                // replaced below before anything is returned.
                var _localViewModelId = _viewModelId.GetValueOrDefault();

                if (!_viewModelId.HasValue)
                {
                    _localViewModelId = Guid.NewGuid();
                    _viewModelId = _localViewModelId;
                    return _localViewModelId;
                }

                return _localViewModelId;
            }
        }

        public ViewPresentationStyle? PresentationStyle { get; set; }

        public bool IsModal => PresentationStyle == ViewPresentationStyle.Modal;

        public virtual string ScreenName
        {
            // Nothing is cached, so a subclass that never sets the name derives it again through
            // GetScreenName on every read.
            get { return _screenName ?? GetScreenName(); }
            protected set { _screenName = value; }
        }

        public bool IsDisposed { get; private set; }
        public IWorkspace Workspace { get; set; }
        public IWorkspace DetailWorkspace { get; set; }
        public IWorkspace CurrentWorkspace { get; set; }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        private IView _view;

        public Action Navigating;

        public IView View
        {
            get
            {
                // A view that has been disposed is also replaced, so reading View after its view
                // was torn down builds a fresh one through CreateView.
                if (_view == null || _view.IsDisposed)
                {
                    _view = CreateView();
                }
                return _view;
            }
            set { SetProperty(ref _view, value); }
        }

        public virtual bool IsDetailView => false;

        public virtual PageNavigationKey? NavigationKey => null;

        protected DeviceType DeviceType => ServiceManager.DeviceService.DeviceType;
        protected DeviceInfo DeviceInfo => ServiceManager.DeviceService.DeviceInfo;

        /// <summary>
        /// The timers start out stopped. StopLoadTimeAnalytics ignores a stopwatch that is not
        /// running, so a stop with no matching start reports nothing.
        /// </summary>
        public ViewModel()
        {
            _viewLoadTimer = new Stopwatch();
            _dataLoadTimer = new Stopwatch();
            _screenLoadTimer = new Stopwatch();
        }

        public ViewModel(IWorkspace workspace)
            : this()
        {
            Workspace = workspace;
        }

        public void LoadDefaultData()
        {
            // Only the analytics start and the stopwatch happen here. The matching stop is in
            // EndLoadingAnalytics, which the subclass has to call once its data is in.
            StartLoadTimeAnalytics(ScreenName, GACaptureType.DataLoadTime);

            StartTimer(_dataLoadTimer);
            OnLoadDefaultData();
        }

        protected virtual void OnLoadDefaultData()
        {
        }

        public virtual void RestoreViewData()
        {
        }

        public virtual void PushViewOnToWorkspace(TransitionAnimation animation)
        {
            // ??= keeps any style set earlier. A view model that was presented modally before
            // stays Modal, and CloseView would then dismiss it as a modal.
            PresentationStyle ??= ViewPresentationStyle.Workspace;
            StartLoadTimeAnalytics(ScreenName, GACaptureType.ViewLoadTimer);
            StartTimer(_viewLoadTimer);

            // The timer is started even when Workspace is null, in which case the push is skipped
            // without notice.
            Workspace?.PushView(View, animation);
        }

        public virtual void PushViewOnToWorkspace()
        {
            PushViewOnToWorkspace(TransitionAnimation.Slide);
        }

        public virtual bool PopViewFromWorkspace(TransitionAnimation animation)
        {
            // Popping goes through CurrentWorkspace, not the Workspace used for pushing, so
            // CurrentWorkspace must be assigned by the caller before a pop can succeed.
            if (CurrentWorkspace == null)
            {
                return false;
            }

            return CurrentWorkspace.PopView(this, animation);
        }

        public virtual bool PopViewFromWorkspace()
        {
            return PopViewFromWorkspace(TransitionAnimation.Slide);
        }

        public virtual async Task PushViewOnToWorkspaceAsync(
            TransitionAnimation animation = TransitionAnimation.Slide)
        {
            PresentationStyle ??= ViewPresentationStyle.Workspace;
            StartLoadTimeAnalytics(ScreenName, GACaptureType.ViewLoadTimer);
            StartTimer(_viewLoadTimer);

            // Same setup as the synchronous push, but the awaited task completes when the
            // workspace finishes pushing.
            if (Workspace == null)
            {
                return;
            }

            await Workspace.PushViewAsync(View, animation);
        }

        public virtual async Task<bool> PopViewFromWorkspaceAsync(TransitionAnimation animation = TransitionAnimation.Slide)
        {
            if (CurrentWorkspace == null)
            {
                return false;
            }

            return await CurrentWorkspace.PopViewAsync(this, animation);
        }

        public void ShowView()
        {
            // OnViewLoaded runs once per instance, while OnShowView runs on every show. For
            // example, pushing, then showing, then showing again gives one OnViewLoaded and two
            // OnShowView calls.
            if (!_loaded)
            {
                _loaded = true;
                OnViewLoaded();
            }

            OnShowView();
            // The view timer is reported only on the first show after it was started. A second
            // ShowView finds it stopped and sends nothing.
            StopLoadTimeAnalytics(ScreenName, GACaptureType.ViewLoadTimer);
        }

        protected virtual void OnViewLoaded()
        {
        }

        protected virtual void OnShowView()
        {
        }

        public void RaiseViewDismissed()
        {
            // The subclass hook runs before external ViewDismissed handlers are notified.
            OnViewDismissed();

            if (ViewDismissed != null)
            {
                ViewDismissed(this, EventArgs.Empty);
            }
        }

        protected virtual void OnViewDismissed()
        {
        }

        [System.Obsolete("This is deprecated. Use DismissViewRequestedAsync instead.")]
        public bool DismissViewRequested(object requestor)
        {
            return OnDismissViewRequested(requestor);
        }

        public async Task<bool> DismissViewRequestedAsync(object requestor)
        {
            return await OnDismissViewRequestedAsync(requestor);
        }

        public bool CanDismissView()
        {
            return OnCanDismissView();
        }

        protected virtual bool OnDismissViewRequested(object requestor)
        {
            return true;
        }

        protected virtual Task<bool> OnDismissViewRequestedAsync(object requestor)
        {
            // By default the async request falls back to the synchronous hook, so a subclass that
            // overrides only OnDismissViewRequested still controls async callers. With neither
            // overridden, dismissal is allowed.
            return Task.FromResult(OnDismissViewRequested(requestor));
        }

        protected virtual bool OnCanDismissView()
        {
            return true;
        }

        public event EventHandler ViewDismissed;
        public event Action Disposing;

        public void Dispose()
        {
            // Calling Dispose again does nothing.
            if (IsDisposed)
            {
                return;
            }

            // Disposing handlers and OnDispose both run while IsDisposed is still false; the flag
            // is set only after they return.
            Disposing?.Invoke();

            OnDispose();
            IsDisposed = true;
        }

        protected virtual void OnDispose()
        {
        }

        protected virtual IView CreateView()
        {
            return ServiceManager.UserInterfaceService.CreateView(this);
        }

        public virtual void RestoreView()
        {
            // Unlike the View getter, this always replaces the current view, even if it is still
            // live.
            _view = CreateView();
        }

        /// <summary>
        /// Because the method is async void, callers cannot await completion; use
        /// PresentModalViewAsync when ordering matters.
        /// </summary>
        public async void PresentModalView(TransitionAnimation animation = TransitionAnimation.Slide)
        {
            await PresentModalViewAsync(animation);
        }

        public async Task PresentModalViewAsync(TransitionAnimation animation = TransitionAnimation.Slide)
        {
            // Modal is set unconditionally, unlike the ??= on push, so later CloseView and
            // CloseViewAsync calls go down the modal dismissal path.
            PresentationStyle = ViewPresentationStyle.Modal;
            StartLoadTimeAnalytics(ScreenName, GACaptureType.ViewLoadTimer);
            StartTimer(_viewLoadTimer);

            await ServiceManager.UserInterfaceService.PresentModalViewAsync(View, animation);
        }

        public async Task PresentSheetModalViewAsync(TransitionAnimation animation)
        {
            PresentationStyle = ViewPresentationStyle.Modal;
            StartLoadTimeAnalytics(ScreenName, GACaptureType.ViewLoadTimer);
            StartTimer(_viewLoadTimer);

            await ServiceManager.UserInterfaceService.PresentSheetModalViewAsync(View, animation);
        }

        public bool DismissModalView(TransitionAnimation animation = TransitionAnimation.Slide)
        {
            return ServiceManager.UserInterfaceService.DismissModalView(this, animation);
        }

        public bool DismissModalView(TransitionAnimation animation, Action callback)
        {
            return ServiceManager.UserInterfaceService.DismissModalView(this, animation, callback);
        }

        public async Task DismissModalViewAsync(TransitionAnimation animation = TransitionAnimation.Slide)
        {
           await ServiceManager.UserInterfaceService.DismissModalViewAsync(this, animation);
        }

        public void PresentPopover(bool showAtLastTouchLocation = false, bool isAnimated = true)
        {
            // Popovers start no load timer and are closed through DismissPopover.
            PresentationStyle = ViewPresentationStyle.Popover;
            ServiceManager.UserInterfaceService.PresentPopover(View, showAtLastTouchLocation, isAnimated);
        }

        public bool DismissPopover(bool isAnimated = true)
        {
            return ServiceManager.UserInterfaceService.DismissPopover(this, isAnimated);
        }

        protected void Alert(string title, string message, Action callback)
        {
            ServiceManager.UserInterfaceService.Alert(title, message, callback);
        }

        protected void Alert(string title, string message)
        {
            ServiceManager.UserInterfaceService.Alert(title, message);
        }

        protected void Alert(string title, string message, bool isCancelableOutsideMessageBox)
        {
            ServiceManager.UserInterfaceService.Alert(title, message, isCancelableOutsideMessageBox, null);
        }

        protected void Alert(string title, string message, bool isCancelableOutsideMessageBox, Action callback)
        {
            ServiceManager.UserInterfaceService.Alert(title, message, isCancelableOutsideMessageBox, callback);
        }

        protected void Alert(string message)
        {
            ServiceManager.UserInterfaceService.Alert(null, message);
        }
        
        protected async Task<bool> AlertAsync(string message)
        {
           return await ServiceManager.UserInterfaceService.AlertAsync("", message, false);
        }

        protected async Task<bool> AlertAsync(string title, string message)
        {
            return await ServiceManager.UserInterfaceService.AlertAsync(title, message, false);
        }

        protected async Task<bool> AlertAsync(string title, string message, bool isCancelableOutsideMessageBox)
        {
            return await ServiceManager.UserInterfaceService.AlertAsync(title, message, isCancelableOutsideMessageBox);
        }

        protected void AlertThreadSafe(string title, string message, bool isCancelableOutsideMessageBox, Action callback)
        {
            ServiceManager.UserInterfaceService.AlertThreadSafe(title, message, isCancelableOutsideMessageBox, callback);
        }

        protected void Confirm(string title, string message, MessageBoxButtons buttons, Action<bool> callback)
        {
            ServiceManager.UserInterfaceService.Confirm(title, message, buttons, callback);
        }

        protected void Confirm(string message, MessageBoxButtons buttons, Action<bool> callback)
        {
            ServiceManager.UserInterfaceService.Confirm(message, buttons, callback);
        }

        protected async Task<bool> ConfirmAsync(string title, string message, MessageBoxButtons buttons)
        {
            return await ServiceManager.UserInterfaceService.ConfirmAsync(title, message, buttons);
        }

        protected async Task<bool> ConfirmAsync(string title, string message, string dismissButtonText, string confirmButtonText, bool isConfirmDestructive = false)
        {
            return await ServiceManager.UserInterfaceService.ConfirmAsync(title, message, dismissButtonText, confirmButtonText, isConfirmDestructive);
        }

        protected async Task<bool> ConfirmAsync(string message, MessageBoxButtons buttons)
        {
            return await ServiceManager.UserInterfaceService.ConfirmAsync(message, buttons);
        }

        protected async Task<bool> TypeToConfirm(string title, string message, string keyword, string dismissButtonText, string confirmButtonText, bool isConfirmDestructive = false)
        {
            return await ServiceManager.UserInterfaceService.TypeToConfirm(title, message, keyword, dismissButtonText, confirmButtonText, isConfirmDestructive);
        }

        protected async Task<(bool, string)> ConfirmWithInput(string title, string message, string dismissButtonText, string confirmButtonText, bool isConfirmDestructive = false)
        {
            return await ServiceManager.UserInterfaceService.ConfirmWithInput(title, message, dismissButtonText, confirmButtonText, isConfirmDestructive);
        }

        protected async Task<(bool userConfirmed, bool? suppressionValue)> ConfirmWithSuppression(string title, string message, string dismissButtonText, string confirmButtonText, string suppressionMessage, bool twoStepProcess = false)
        {
            return await ServiceManager.UserInterfaceService.ConfirmWithSuppression(title, message, dismissButtonText, confirmButtonText, suppressionMessage, twoStepProcess);
        }

        protected async Task<AlertDialogOptionResultType> ConfirmAsync(ConfirmDialogData data)
        {
            return await ServiceManager.UserInterfaceService.ConfirmAsync(data);
        }

        [Obsolete("This is deprecated. Use new IBusyIndicatorService instead.")]
        protected void ShowBusyIndicator(string title)
        {
            // A cancelling spinner is not counted as screen-load time. title must be non-null
            // because Equals is called on it.
            if (!title.Equals(AppStrings.Cancelling))
            {
                StartLoadTimeAnalytics(ScreenName, GACaptureType.ScreenLoadTime);
                StartTimer(_screenLoadTimer);
            }

            ServiceManager.UserInterfaceService.ShowBusyIndicator(title);
        }

        [Obsolete("This is deprecated. Use new IBusyIndicatorService instead.")]
        protected void ShowBusyIndicator()
        {
            StartLoadTimeAnalytics(ScreenName, GACaptureType.ScreenLoadTime);
            StartTimer(_screenLoadTimer);
            ServiceManager.UserInterfaceService.ShowBusyIndicator();
        }

        [Obsolete("This is deprecated. Use new IBusyIndicatorService instead.")]
        protected void HideBusyIndicator()
        {
            ServiceManager.UserInterfaceService.HideBusyIndicator();
            // This stops whatever screen-load timing ShowBusyIndicator started; if none was
            // started, nothing is sent.
            StopLoadTimeAnalytics(ScreenName, GACaptureType.ScreenLoadTime);
        }

        [Obsolete("This is deprecated. Use new IBusyIndicatorService instead.")]
        protected void ShowProgressIndicator(string title, float progress)
        {
            ServiceManager.UserInterfaceService.ShowProgressIndicator(title, progress);
        }

        private void StartTimer(Stopwatch stopwatch)
        {
            // Reset before Start makes each presentation measure from zero instead of adding to
            // the last run.
            stopwatch.Reset();
            stopwatch.Start();
        }

        protected void ShowInfoBar(string infoText, TimeSpan duration)
        {
            ServiceManager.UserInterfaceService.ShowInfoBar(infoText, duration);
        }

        protected void ShowInfoBar(string infoText)
        {
            ServiceManager.UserInterfaceService.ShowInfoBar(infoText);
        }

        protected void InvokeOnNewThread(Action action)
        {
            ServiceManager.ThreadingService.InvokeOnNewThread(action);
        }

        protected void InvokeOnMainThread(Action action)
        {
            ServiceManager.ThreadingService.InvokeOnMainThread(action);
        }

        /// <summary>
        /// Worked out again on every access from the startup company profile and the active staff
        /// members.
        /// </summary>
        public virtual bool IsSoleTrader => AppContext.Current.StartUpDataHelper.StartupData.CompanyProfile.IsSoleTrader(MellatraDomainContext.Default.ActiveStaffMembers);

        public void SendAnalyticsEvent(AnalyticsEvent gaEvent)
        {
            ServiceManager.AnalyticsService.SendEvent(gaEvent.Category, gaEvent.Action, gaEvent.Label, gaEvent.Value);
        }

        protected virtual bool ShouldSendScreenData()
        {
            return true;
        }

        public void SendScreenData(string screenName = null)
        {
            // Subclasses opt out by overriding ShouldSendScreenData; when they do, neither the
            // screen view nor the CaldeTra tag is sent.
            if (!ShouldSendScreenData())
            {
                return;
            }

            if (screenName == null)
            {
                screenName = ScreenName;
            }

            ServiceManager.AnalyticsService.SendScreen(screenName);
            // The screen name is also tagged through CaldeTraService, but only while that feature
            // flag is on.
            FeatureToggleHelper.IfFeatureEnabled(Feature.CaldeTra, () =>
            {
                ServiceManager.CaldeTraService.TagScreenName(screenName);
            });
        }

        public void SendCustomDimensionAnalytics(string screenView, string industry, bool isAdmin, string subscriptionType, string role, int? numUsers)
        {
            // The null-conditional chain gives false when there is no current context, no staff
            // member or no email. Otherwise the flag is true when the email contains a fixed
            // domain string.
            var isMellatraEmployee = AppContext.Current?.StaffMember?.Email?.Contains("vendor.example") ?? false;
            // Debug builds are always marked as dev traffic.
            var isDev = ConfigurationHelper.IsDebug || isMellatraEmployee;

            ServiceManager.AnalyticsService.SendCustomDimension(screenView, industry, isAdmin, subscriptionType, role, numUsers, isDev);
        }

        public void StartLoadTimeAnalytics(string screenName, GACaptureType captureType)
        {
            // When no name is given, the top of the view-model stack supplies it. With an empty
            // stack nothing is recorded. The stopwatch itself is not started here, so callers pair
            // this with StartTimer.
            if (string.IsNullOrEmpty(screenName))
            {
                var viewModel = AppContext.Current.ViewModelStack.PeekFromViewModelStack();

                if (viewModel == null)
                {
                    return;
                }

                screenName = viewModel.ScreenName;
            }

            ServiceManager.AnalyticsService.StartLoadTime(screenName, captureType);
        }

        public void StopLoadTimeAnalytics(string screenName, GACaptureType captureType)
        {
            if (string.IsNullOrEmpty(screenName))
            {
                var viewModel = AppContext.Current.ViewModelStack.PeekFromViewModelStack();

                if (viewModel == null)
                {
                    return;
                }

                screenName = viewModel.ScreenName;
            }

            var stopwatch = GetStopwatchForType(captureType);

            // A stop is sent only when the matching stopwatch is running. For example, after
            // PushViewOnToWorkspace the view timer runs, so the first ShowView stops and reports
            // it, and a later call finds it stopped and returns early.
            if (stopwatch == null || !stopwatch.IsRunning)
            {
                return;
            }

            stopwatch.Stop();

            ServiceManager.AnalyticsService.StopLoadTime(screenName, captureType);
        }

        private Stopwatch GetStopwatchForType(GACaptureType captureType)
        {
            switch (captureType)
            {
                case GACaptureType.DataLoadTime:
                    return _dataLoadTimer;
                case GACaptureType.ScreenLoadTime:
                    return _screenLoadTimer;
                case GACaptureType.ViewLoadTimer:
                    return _viewLoadTimer;
                default:
                    // Capture types with no local stopwatch get null, so StopLoadTimeAnalytics
                    // never reports them.
                    return null;
            }
        }

        public bool AlertIfCurrentCompanySubscriptionOverdue(Action<bool> completionHandler = null)
        {
            var parameters = CreateOverduePaymentParameters();
            var companySubscriptionResult = new OverdueSubscriptionStatusValidator(parameters).IsCurrentCompanyPaymentOverdue();
            // The completion handler receives the same overdue flag this method returns. It runs
            // after the user closes the alert when the account is overdue, and straight away
            // otherwise.
            ShowAlertIfCurrentCompanyOverdue(companySubscriptionResult, () => { completionHandler?.Invoke(companySubscriptionResult.IsCompanyPaymentOverdue); });
            // The return value is known synchronously, before any alert has been acknowledged.
            return companySubscriptionResult.IsCompanyPaymentOverdue;
        }

        protected void EndLoadingAnalytics()
        {
            StopLoadTimeAnalytics(ScreenName, GACaptureType.ScreenLoadTime);
            StopLoadTimeAnalytics(ScreenName, GACaptureType.DataLoadTime);

            // These app-wide start and resume timings are stopped by name with no local stopwatch
            // check, so the first screen to finish loading closes them.
            ServiceManager.AnalyticsService.StopLoadTime("JalneTiaStart");
            ServiceManager.AnalyticsService.StopLoadTime("JalneTiaResume");

            ServiceManager.StopwatchService.StopCapture();
            // Capture stops first so the logged text reflects the finished capture.
            EventLogger.LogEvent(ServiceManager.StopwatchService.ToString());
        }

        private void ShowAlertIfCurrentCompanyOverdue(OverdueSubscriptionPaymentResult companySubscriptionResult, Action completionHandler = null)
        {
            if (companySubscriptionResult.IsCompanyPaymentOverdue)
            {
                // Passing false for isCancelableOutsideMessageBox means that, going by the
                // parameter's name, the alert is not cancelled by touching outside it, so the
                // handler runs only through the alert's callback.
                Alert(AppStrings.PaymentOverdueAlertTitle, companySubscriptionResult.ErrorMessage,
                  false, completionHandler);
            }
            else
            {
                completionHandler?.Invoke();
            }
        }

        private OverdueSubscriptionPaymentParams CreateOverduePaymentParameters()
        {
            // Requires a current company and a signed-in staff member with a role, because each is
            // read without null checks.
            return new OverdueSubscriptionPaymentParams
            {
                IsPartnerChild = AppContext.Current.CompanyInfo.IsPartnerChild,
                PartnerCollectsCustomersPayments =
                        AppContext.Current.CompanyInfo.IsPaymentCollectedByPartner(),
                PaymentRunAttempts = AppContext.Current.CompanyInfo.PaymentRunAttempts,
                CurrentUserCanAccessPlanAndBilling = AppContext.Current.StaffMember.Role.CanAccessPlanAndBilling
            };
        }

        protected async Task<bool> CheckAccountNotOverdueAsync()
        {
            var tcs = new TaskCompletionSource<bool>();
            // The flag is inverted, so true means the account is not overdue. When it is overdue,
            // the task completes only after the alert callback fires, which makes the await wait
            // for the user.
            AlertIfCurrentCompanySubscriptionOverdue(result => tcs.SetResult(!result));
            return await tcs.Task;
        }

        /// <summary>
        /// Sets additional signup data (industry and problem).
        /// </summary>
        protected async Task<bool> SetAdditionalData(int? industryId = null, int? problemOptionId = null,
            string phone = null, string companySize = null, int? trialSourceId = null, int? companySizeMode = null,
            bool? mellatraCanContactNumber = null, bool? smsConsent = null)
        {
            bool result = false;

            var context = AppContext.Current;

            // Both ids come from the current session as strings; the optional arguments are sent
            // as given, including nulls.
            var additionalSignupResult = await SystemRequests.SetAdditionalData(new SignUpAdditionalData()
            {
                LoginId = context.SessionInfo.LoginId.ToString(),
                CompanyId = context.SessionInfo.CompanyId.ToString(),
                Phone = phone,
                CompanySize = companySize,
                TrialSourceId = trialSourceId,
                IndustryId = industryId,
                ProblemOptionId = problemOptionId,
                CompanySizeMode = companySizeMode,
                MellatraCanContactNumber = mellatraCanContactNumber,
                SmsConsent = smsConsent
            });
            // A null response counts as a network failure and is recorded against ServerMessage.
            if (additionalSignupResult == null)
            {
                ValidationErrors.Add(new ValidationResult(AppStrings.GenericNetworkErrorMessage, new[] { "ServerMessage" }));
            }
            else
            {
                if (!additionalSignupResult.Result)
                {
                    // Server validation results are appended to ValidationErrors as they are; this
                    // method never removes earlier entries.
                    foreach (var validationResult in additionalSignupResult.ValidationResults)
                    {
                        ValidationErrors.Add(validationResult);
                    }
                }
                else
                {
                    if (additionalSignupResult.EnabledFeatures != null)
                    {
                        // Feature flags are refreshed only on success and only when the server
                        // sent a map.
                        AppSettings.UpdateApiFeatureToggle(additionalSignupResult.EnabledFeatures);
                    }
                    result = true;
                }
            }

            // True only when the server reported success; both failure paths return false.
            return result;
        }

        protected bool IsChildOfMasterDetailView()
        {
            // With no Workspace, or a workspace outside a container view, this is false.
            return this.Workspace?.WorkspaceContainerView != null;
        }

        private bool ShowViewInDialog()
        {
            // For example, a detail view whose Workspace is null opens as a modal, while a
            // non-detail view is always pushed.
            return !this.IsChildOfMasterDetailView() && this.IsDetailView;
        }

        /// <summary>
        /// Opens view or screen in the proper context (push to workspace stack or display as dialog/modal)
        /// </summary>
        public virtual void OpenView(TransitionAnimation transitionAnimation = TransitionAnimation.Slide)
        {
            // The choice depends on IsDetailView and the container, not on the current
            // PresentationStyle, which is what OpenViewAsync uses.
            if (this.ShowViewInDialog())
            {
                // The modal branch is fire-and-forget because PresentModalView is async void.
                this.PresentModalView(transitionAnimation);
            }
            else
            {
                // The push branch calls the no-argument overload, which always uses Slide whatever
                // transitionAnimation is given.
                this.PushViewOnToWorkspace();
            }
        }

        /// <summary>
        /// Closes view or screen in the proper context (pops from workspace stack or dismisses dialog/modal)
        /// </summary>
        public virtual void CloseView(TransitionAnimation transitionAnimation = TransitionAnimation.Slide)
        {
            if (this.PresentationStyle == ViewPresentationStyle.Modal)
            {
                // The dismiss and pop results are ignored, so a refused or impossible close is not
                // reported to the caller.
                this.DismissModalView(transitionAnimation);
            }
            else
            {
                this.PopViewFromWorkspace(transitionAnimation);
            }
        }

        public virtual async Task OpenViewAsync(TransitionAnimation transitionAnimation = TransitionAnimation.Slide)
        {
            // Only a style already set to Modal leads to a modal presentation. A null style
            // pushes, and the push then sets the style to Workspace.
            if (PresentationStyle == ViewPresentationStyle.Modal)
            {
                await PresentModalViewAsync(transitionAnimation);
            }
            else
            {
                await this.PushViewOnToWorkspaceAsync(transitionAnimation);
            }
        }

        public virtual async Task CloseViewAsync(TransitionAnimation transitionAnimation = TransitionAnimation.Slide)
        {
            // The choice mirrors OpenViewAsync, so a view model closes the same way it was opened.
            if (PresentationStyle == ViewPresentationStyle.Modal)
            {
                await DismissModalViewAsync(transitionAnimation);
            }
            else
            {
                await this.PopViewFromWorkspaceAsync(transitionAnimation);
            }
        }

        protected virtual string GetScreenName()
        {
            string screenName = GetType().Name;

            // Ordinal search for the suffix. For example, JobDetailsViewModel finds it at index
            // 10, leaving JobDetails to be passed to SplitPascalCase.
            int viewNameLocation = screenName.IndexOf("ViewModel", StringComparison.Ordinal);
            string derivedScreenName = viewNameLocation == -1 ? "" : screenName.Substring(0, viewNameLocation).SplitPascalCase();

            // A type name without the suffix gives an empty string. That is reported through
            // HandleException on every call and returned as is, and StartLoadTimeAnalytics then
            // falls back to the top of the view-model stack.
            if (string.IsNullOrEmpty(derivedScreenName))
            {
                ExceptionHelper.HandleException(new ArgumentNullException("ScreenName", "Couldn't derive screen name from ViewModel " + screenName));
            }

            return derivedScreenName;
        }

    }
}
