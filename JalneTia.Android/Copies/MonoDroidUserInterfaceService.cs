/*
 * Adapts the shared UI contract to Android. It turns view models into platform views, tracks modal
 * and popover views in stacks, and routes alerts, busy indicators, toasts and action sheets to
 * helper objects that all use one MainActivity. CreateView and DisposeView share a pool of unbound
 * views, which are rebound instead of rebuilt. Presenting a modal pushes it onto both its own
 * stack and the app's view model stack, and dismissing pops both before the view is disposed or
 * pooled. On phones, popovers take the modal path. It also sets status bar colours and keeps the
 * launcher icon badge in step with the job and enquiry counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using ME.Leolin.Shortcutbadger;
using JalneTia.Common;

namespace JalneTia
{
    public class MonoDroidUserInterfaceService : IUserInterfaceService
    {
        /// <summary>
        /// Pool of unbound cacheable views. DisposeView fills it and CreateView drains it, and it
        /// can hold several views of the same type.
        /// </summary>
        private readonly List<IView> _cachedViews = new List<IView>();
        /// <summary>
        /// The top of each stack is the view currently shown. The public array properties return
        /// bottom-first copies.
        /// </summary>
        private readonly Stack<MonoDroidView> _modalViews = new Stack<MonoDroidView>();
        private readonly Stack<MonoDroidView> _popoverViews = new Stack<MonoDroidView>();

        private MainActivity _mainActivity;
        private readonly AlertDialogHelper _alertDialogHelper;
        private readonly DialogHelper _dialogHelper;
        private readonly ProgressDialogHelper _progressDialogHelper;
        private readonly ToastHelper _toastHelper;

        private int _applicationIconBadgeNumber;
        /// <summary>
        /// Backing fields. Assigning them directly skips the main view update and the badge
        /// recalculation that the properties perform.
        /// </summary>
        public int _newJobBadgeNumber;
        public int _newEnquiryBadgeNumber;

        /// <summary>
        /// Fallback assembly that GetViewType searches when a view type is not found in this
        /// assembly.
        /// </summary>
        private const string _androidCommonAssemblyName = "JalneTia.Common";

        #region Properties

        public int ApplicationIconBadgeNumber
        {
            get => _applicationIconBadgeNumber;
            set
            {
                // Negative counts are stored as 0, so -3 becomes 0 and the launcher badge is
                // removed.
                _applicationIconBadgeNumber = value > 0 ? value : 0;
                OnApplicationIconBadgeNumberChanged();
            }
        }

        public int NewJobBadgeNumber
        {
            get => _newJobBadgeNumber;
            set
            {
                _newJobBadgeNumber = value;
                // The main view may not exist yet, or may be another type. The count is still
                // stored and still feeds the app badge.
                var mainView = AppContext.Current.MainViewModel.View as MainView;

                if (mainView != null)
                {
                    mainView.NewJobBadgeNumber = _newJobBadgeNumber;
                }

                RecalculateAppBadgeCount();
            }
        }

        public int NewEnquiryBadgeNumber
        {
            get => _newEnquiryBadgeNumber;
            set
            {
                _newEnquiryBadgeNumber = value;
                var mainView = AppContext.Current.MainViewModel.View as MainView;

                if (mainView != null)
                {
                    mainView.NewEnquiryBadgeNumber = _newEnquiryBadgeNumber;
                }

                RecalculateAppBadgeCount();
            }
        }

        /// <summary>
        /// A Stack enumerates top-first, so Reverse gives bottom-first order. After pushing A then
        /// B the array is [A, B], and the last element is the top.
        /// </summary>
        public MonoDroidView[] ModalViews => _modalViews.Reverse().ToArray();

        IView[] IUserInterfaceService.ModalViews => ModalViews;

        public MonoDroidView CurrentModalView
        {
            get
            {
                var modalViews = ModalViews;
                // The last element is the stack top; the result is null when no modal is open.
                return modalViews.Length == 0 ? null : modalViews[modalViews.Length - 1];
            }
        }

        IView IUserInterfaceService.CurrentModalView => CurrentModalView;

        public MonoDroidView[] PopoverViews => _popoverViews.Reverse().ToArray();

        IView[] IUserInterfaceService.PopoverViews => PopoverViews;

        public MonoDroidView CurrentPopoverView
        {
            get
            {
                var popoverViews = PopoverViews;
                return popoverViews.Length == 0 ? null : popoverViews[popoverViews.Length - 1];
            }
        }

        IView IUserInterfaceService.CurrentPopoverView => CurrentPopoverView;

        /// <summary>
        /// Exposes the dialog helper's own stack, not a copy made here.
        /// </summary>
        public Stack<Dialog> CurrentDialogs => _dialogHelper.Dialogs;

        #endregion

        #region Initialization

        /// <summary>
        /// All helpers are bound to the same activity, so every dialog this service opens belongs
        /// to that activity's window.
        /// </summary>
        public MonoDroidUserInterfaceService(MainActivity mainActivity)
        {
            _mainActivity = mainActivity;
            _alertDialogHelper = new AlertDialogHelper(mainActivity);
            _dialogHelper = new DialogHelper(mainActivity);
            _progressDialogHelper = new ProgressDialogHelper(mainActivity);
            _toastHelper = new ToastHelper(mainActivity);
        }

        #endregion

        #region IUserInterfaceService Methods

        public IView CreateView(ViewModel viewModel)
        {
            var viewModelTypeName = viewModel.GetType().FullName;

            var viewModelLocation = viewModelTypeName.IndexOf("ViewModel");

            if (viewModelLocation == -1)
            {
                throw new ArgumentException("Cannot find view type for " + viewModelTypeName);
            }

            // Derives the view type name by deleting "Model" after the first "ViewModel" in the
            // full name. "JalneTia.MainViewModel" has it at index 13, so the first 17 characters
            // ("JalneTia.MainView") are kept and the text after index 22 (none) is appended. Only
            // the first match is cut, so "X.ViewModels.JobViewModel" becomes
            // "X.Views.JobViewModel".
            var viewTypeName = viewModelTypeName.Substring(0, viewModelLocation + 4) +
                               viewModelTypeName.Substring(viewModelLocation + 9,
                                   viewModelTypeName.Length - viewModelLocation - 9);


            var viewType = GetViewType(viewTypeName);
            // Reuse is by exact runtime type. A pooled view is taken out of the pool and bound to
            // the new view model instead of being constructed again.
            var view = _cachedViews.FirstOrDefault(v => v.GetType() == viewType);

            if (view != null)
            {
                _cachedViews.Remove(view);
                view.Bind(viewModel);                
                return view;
            }

            try
            {
                // Shared forms views are built from the view model alone and then wrapped in a
                // MonoDroidFormsView. Native views take the activity and the view model, so each
                // view type needs the matching constructor.
                if (typeof(MonoFormsView).IsAssignableFrom(viewType))
                {
                    var formsView = (IView) Activator.CreateInstance(viewType, viewModel);
                    view = CreateDroidFriendlyView(formsView);
                }
                else
                {
                    view = (IView) Activator.CreateInstance(viewType, _mainActivity, viewModel);
                }

                return view;
            }
            catch (Exception e)
            {
                // Reflection wraps exceptions thrown by the constructor in a
                // TargetInvocationException, so the inner exception is rethrown to surface the
                // original type.
                throw e.InnerException;
            }
        }

        private MonoDroidFormsView CreateDroidFriendlyView(IView view)
        {
            // Wraps against MainActivity.Instance, not against the activity this service was
            // constructed with.
            return new MonoDroidFormsView(MainActivity.Instance, (MonoFormsView) view);
        }

        public void DisposeView(IView view)
        {
            // Cacheable views are unbound and pooled for CreateView; every other view is disposed.
            if (view.IsCacheable)
            {
                view.Unbind();
                _cachedViews.Add(view);
            }
            else
            {
                view.Dispose();
            }
        }

        public void PresentModalView(IView view, TransitionAnimation animation)
        {
            var monoDroidView = (MonoDroidView) view;
            // Both stacks are pushed before anything is shown, so CurrentModalView and the view
            // model stack already include this view when ShowView runs.
            _modalViews.Push(monoDroidView);
            AppContext.Current.ViewModelStack.PushToViewModelStack(monoDroidView.ViewModel);

            var formsView = monoDroidView as MonoDroidFormsView;

            if (formsView != null)
            {
                // Forms views prepare their own dialog. Native views go through the dialog helper
                // with the requested animation.
                formsView.PreparingViewForDialog();
            }
            else
            {
                ShowModalView(monoDroidView, animation);
            }

            monoDroidView.ViewModel.ShowView();
        }

        public bool DismissModalView(object requestor, TransitionAnimation animation)
        {
            // Returns false and changes nothing when no modal is open or when the top view model
            // refuses the requestor.
            if (_modalViews.Count == 0)
            {
                return false;
            }

            var monoDroidView = _modalViews.Peek();

            if (!monoDroidView.ViewModel.DismissViewRequested(requestor))
            {
                return false;
            }

            // Pop returns the same view that Peek returned. The view model stack is popped to
            // match the push made in PresentModalView.
            var poppedMonoView = _modalViews.Pop();
            AppContext.Current.ViewModelStack.PopFromViewModelStack(poppedMonoView?.ViewModel);

            var formsView = monoDroidView as MonoDroidFormsView;

            if (formsView != null)
            {
                formsView.DismissDialog();
            }
            else
            {
                DimissModalView(animation);
            }

            monoDroidView.ViewModel.RaiseViewDismissed();

            // Disposal comes after the dismissed event, so handlers still see a bound view. A
            // cacheable view then returns to the pool.
            DisposeView(monoDroidView);

            // The view now on top is shown again without animation unless it is a forms view. When
            // no modal is left, the workspace's current view is told that the modal has closed.
            if (_modalViews.Any())
            {
                var stackedModalView = _modalViews.Peek();

                if (!(stackedModalView is MonoDroidFormsView))
                {
                    ShowModalView(stackedModalView, TransitionAnimation.None);
                }
            }
            else
            {
                ((AppContext.Current.MainViewModel.Workspace?.CurrentView?.ViewModel?.View as MonoDroidView)
                    ?.ShowAfterModal());
            }

            return true;
        }


        public bool DismissModalView(object requestor, TransitionAnimation animation, Action callback)
        {
            // The callback runs whether or not the dismissal happened; check the returned value to
            // tell which.
            var result = DismissModalView(requestor, animation);

            callback?.Invoke();

            return result;
        }

        public void Alert(string title, string message, Action callback)
        {
            _alertDialogHelper.Alert(title, message, callback);
        }

        public void Alert(string title, string message)
        {
            _alertDialogHelper.Alert(title, message);
        }

        public void Alert(string message)
        {
            // The helper receives a null title.
            _alertDialogHelper.Alert(null, message);
        }

        public void Alert(string title, string message, AlertCustomButton okButton, AlertCustomButton customButton)
        {
            _alertDialogHelper.Alert(title, message, okButton, customButton);
        }

        public void Alert(string title, string message, bool isCancelableOutsideMessageBox, Action callback)
        {
            _alertDialogHelper.Alert(title, message, isCancelableOutsideMessageBox, callback);
        }

        public void AlertThreadSafe(string title, string message, bool isCancelableOutsideMessageBox, Action callback)
        {
            _alertDialogHelper.AlertThreadSafe(title, message, isCancelableOutsideMessageBox, callback);
        }

        public void Confirm(string title, string message, MessageBoxButtons buttons,
            Action<bool> callback)
        {
            _alertDialogHelper.Confirm(title, message, buttons, callback);
        }

        public void Confirm(string message, MessageBoxButtons buttons, Action<bool> callback)
        {
            _alertDialogHelper.Confirm(message, buttons, callback);
        }

        public async Task<bool> AlertAsync(string title, string message,
            bool isCancelableOutsideMessageBox = false)
        {
            return await _alertDialogHelper.AlertAsync(title, message, isCancelableOutsideMessageBox);
        }

        public async Task<bool> ConfirmAsync(string title, string message,
            MessageBoxButtons buttons)
        {
            return await _alertDialogHelper.ConfirmAsync(title, message, buttons);
        }

        public async Task<bool> ConfirmAsync(string message,
            MessageBoxButtons buttons)
        {
            return await _alertDialogHelper.ConfirmAsync(message, buttons);
        }

        public async Task<bool> ConfirmAsync(string title, string message,
            string dismissButtonText, string confirmButtonText)
        {
            return await _alertDialogHelper.ConfirmAsync(title, message, dismissButtonText, confirmButtonText);
        }

        public async
            Task<(bool didConfirm, bool? wasSuppressed)>
            ConfirmWithSuppression(string title, string message, string dismissButtonText, string confirmButtonText, string suppressionMessage, bool isTwoStepProcess = false)
        {
            return await _alertDialogHelper.ConfirmWithSuppression(title, message, dismissButtonText, confirmButtonText,
                suppressionMessage);
        }

        public async Task<AlertDialogOptionResultType> ConfirmAsync(ConfirmDialogData data)
        {
            return await _alertDialogHelper.Confirm(data);
        }

        public void PresentActionSheet(string title, IEnumerable<ActionSheetItem> items,
            bool presentAtLastTouchLocation, bool isAnimated)
        {
            var actionSheet = new ActionSheet(_mainActivity, title, items.ToArray());

            // Phones get the action sheet as a dialog; every other device type gets it in a
            // popover.
            if (ServiceManager.DeviceService.DeviceType == DeviceType.Phone)
            {
                _dialogHelper.ShowActionSheet(actionSheet, presentAtLastTouchLocation, isAnimated);
            }
            else
            {
                _dialogHelper.ShowActionSheetInPopover(actionSheet, presentAtLastTouchLocation, isAnimated);
            }
        }

        public void PresentPopover(IView view, bool presentAtLastTouchLocation,
            bool isAnimated)
        {
            // An animated popover uses LeftToRight; otherwise no animation is used.
            var animation = isAnimated ? TransitionAnimation.LeftToRight : TransitionAnimation.None;

            if (ServiceManager.DeviceService.DeviceType == DeviceType.Phone)
            {
                // On phones a popover becomes a modal, so it lands on the modal stack rather than
                // the popover stack.
                PresentModalView(view, animation);
            }
            else
            {
                var monoDroidView = (MonoDroidView) view;
                // On other devices the view goes on the popover stack, which DismissPopover pops.
                _popoverViews.Push(monoDroidView);
                _dialogHelper.ShowViewInPopover(monoDroidView, presentAtLastTouchLocation, isAnimated);
            }
        }

        public bool DismissPopover(object requestor, bool isAnimated)
        {
            var animation = isAnimated ? TransitionAnimation.LeftToRight : TransitionAnimation.None;

            if (ServiceManager.DeviceService.DeviceType == DeviceType.Phone)
            {
                return DismissModalView(requestor, animation);
            }

            // The top popover's view model is asked first. If it declines, the dialog stays open
            // and false is returned.
            var monoDroidView = CurrentPopoverView;

            if (!monoDroidView.ViewModel.DismissViewRequested(requestor))
            {
                return false;
            }

            _dialogHelper.DismissCurrentDialog(animation);

            monoDroidView.ViewModel.RaiseViewDismissed();

            DisposeView(monoDroidView);

            // The stack is popped only after disposal, so CurrentPopoverView still returns this
            // view while the dismissed event runs.
            _popoverViews.Pop();

            return true;
        }

        public void ShowBusyIndicator(string title)
        {
            _progressDialogHelper.Show(title);
        }

        public void ShowBusyIndicator()
        {
            // Uses the shared loading string as the title.
            _progressDialogHelper.Show(AppStrings.Loading);
        }

        public void HideBusyIndicator()
        {
            _progressDialogHelper.Hide();
        }

        public void ShowFullScreenBusyIndicator(Action callback = null)
        {
            LoadingViewModel.Instance.PresentLoadingModal(TransitionAnimation.None);
        }

        public void HideFullScreenBusyIndicator(Action callback = null)
        {
            LoadingViewModel.Instance.DismissLoadingModal(TransitionAnimation.None, callback);

            callback?.Invoke();
        }

        public void ShowProgressIndicator(string title, float progress)
        {
            _progressDialogHelper.ShowProgress(title, progress);
        }

        public void PerformValidationAlert(Action callback)
        {
            // Both overloads run the callback at once; no alert is shown here.
            callback?.Invoke();
        }

        public void PerformValidationAlert(Action callback, IView currentView)
        {
            callback?.Invoke();
        }

        public void ShowInfoBar(string infoText, TimeSpan duration)
        {
            _toastHelper.Show(infoText, duration);
        }

        public void ShowInfoBar(string infoText)
        {
            _toastHelper.Show(infoText);
        }

        #endregion
        
        private void ShowModalView(MonoDroidView monoDroidView, TransitionAnimation animation)
        {
            _dialogHelper.ShowViewInDialog(monoDroidView, animation);
        }

        private void DimissModalView(TransitionAnimation animation)
        {
            _dialogHelper.DismissCurrentDialog(animation);
        }

        private MonoDroidWorkspace CreateWorkspaceForView(MonoDroidView monoDroidView)
        {
            var darwinWorkspace = new MonoDroidWorkspace(_mainActivity);
            monoDroidView.ViewModel.Workspace = darwinWorkspace;
            return darwinWorkspace;
        }

        private Type GetViewType(string viewTypeName)
        {
            var viewType = GetType().Assembly.GetType(viewTypeName);

            if (viewType == null)
            {
                viewType = Type.GetType($"{viewTypeName}, {_androidCommonAssemblyName}");

                if (viewType == null)
                {
                    throw new ArgumentException("Cannot find view type " + viewTypeName);
                }
            }

            return viewType;
        }

        public void SetStatusBarColor(Context context, Window window, View view, bool isDialog)
        {
            if ((int)Build.VERSION.SdkInt < (int)BuildVersionCodes.M) // if not Android 6.0 (Marshmallow) or higher don't change styles
                return;

            // The window must draw its own system bar backgrounds for the status bar colour set
            // below to take effect.
            window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            Color statusBarColor;

            // The flags are rebuilt from this base and then assigned as a whole, so any flags set
            // earlier on the decor view are replaced.
            int systemUiVisibility = (int) SystemUiFlags.LayoutHideNavigation;
            // Dialogs never count as showing the header.
            var showHeader = !isDialog && ShouldShowHeader(view);

            StatusBarType textType = StatusBarType.Dark;

            // A dashboard or a shown header gets the header colour with the Dark text type.
            // Anything else gets the navigation background with the Light text type.
            if (view is DashboardView || showHeader)
            {
                statusBarColor = ColorHelper.Blueprint;

                textType = StatusBarType.Dark;
            }
            else
            {
                statusBarColor = ColorHelper.NavigationBackgroundColor;

                textType = StatusBarType.Light;
            }

            var isFormsView = false;
            MonoDroidFormsView monoFormsView = null;

            // A forms view is found either directly or as the current view inside a workspace. It
            // then sets the colour itself and overrides the text type chosen above.
            if (view is MonoDroidWorkspace workspace)
            {
                MonoDroidFormsView fView = workspace.CurrentView as MonoDroidFormsView;
                if (fView != null)
                {
                    monoFormsView = fView;
                    isFormsView = true;
                }
            }
            else
            {
                MonoDroidFormsView fView = view as MonoDroidFormsView;

                if (fView != null)
                {
                    monoFormsView = fView;
                    isFormsView = true;
                }
            }

            if (isFormsView && monoFormsView != null) //This is Xamarin Forms View
            {
                monoFormsView.UpdateStatusBarColor(window);
                textType = monoFormsView.StatusBarTextColor;
            }
            else
            {
                window.SetStatusBarColor(statusBarColor);
            }

            // Dark clears LightStatusBar and Light sets it. For example, a dashboard with no forms
            // view ends with only LayoutHideNavigation set.
            if (textType == StatusBarType.Dark)
            {
                systemUiVisibility &= ~(int) SystemUiFlags.LightStatusBar;
                    //this removes the light status bar flag so we have white text on the navigation bar
            }
            else
            {
                systemUiVisibility |= (int) SystemUiFlags.LightStatusBar;
            }

            window.DecorView.SystemUiVisibility = (StatusBarVisibility) systemUiVisibility;
        }

        public bool ShouldShowHeader(View view)
        {
            // The header shows for a dashboard in portrait, or for any tablet whose display height
            // in pixels is at least the primary navigation height. Because && binds before ||, the
            // tablet case ignores the view and the orientation.
            var isDashboardView = view is DashboardView;
            var isPortrait = ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Portrait;
            var size = new Point();
            MainActivity.Instance.WindowManager.DefaultDisplay.GetSize(size);
            var navHeight = MainActivity.Instance.Resources.GetDimensionPixelSize(Resource.Dimension.primary_navigation_height);

            var isTallTablet = ServiceManager.DeviceService.DeviceType == DeviceType.Tablet && size.Y >= navHeight;

            return isDashboardView && isPortrait || isTallTablet;
        }

        #region NotificationHandling

        private void OnApplicationIconBadgeNumberChanged()
        {
            // Without a live activity the badge library is not called, but the clamped number is
            // already stored.
            if (MainActivity.Instance == null)
            {
                return;
            }

            if (_applicationIconBadgeNumber > 0)
            {
                // A positive count is applied to the launcher icon; 0 removes the badge.
                ShortcutBadger.ApplyCount(MainActivity.Instance, _applicationIconBadgeNumber);
            }
            else
            {
                ShortcutBadger.RemoveCount(MainActivity.Instance);
            }
        }

        private void RecalculateAppBadgeCount()
        {
            // Both assignments go through the clamping setter. Jobs 3 and enquiries 2 give 3, then
            // 5. Jobs -2 and enquiries 3 give 0, then 3, so a negative job count never reduces the
            // enquiry count. Each assignment also updates the launcher badge, and when enquiries
            // are off only the job count is shown.
            ApplicationIconBadgeNumber = _newJobBadgeNumber;

            if (FeatureToggleHelper.IsEnquiriesAvailable())
            {
                ApplicationIconBadgeNumber += _newEnquiryBadgeNumber;
            }
        }

        #endregion

        public void ClearCachedViews()
        {
            // Empties the pool so that the next CreateView builds fresh views. Pooled views are
            // dropped without Dispose being called.
            _cachedViews?.Clear();
        }
    }
}
