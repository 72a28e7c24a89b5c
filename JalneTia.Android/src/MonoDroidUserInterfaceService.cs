/*
 * Android implementation of IUserInterfaceService. Views are built by reflection from the view
 * model's type name. Modal views and popovers are shown and dismissed as MAUI pages through
 * IModalService, and the current modal is read back from the MAUI navigation modal stack. Alerts,
 * confirmations, the busy indicator and info bars are handed straight to helper objects. Setting
 * either badge count re-sums both into the app icon badge, applied through ShortcutBadger, and
 * also sends that count to the badge service.
 */
using Android.App;
using Android.Widget;
using System;
using System.Linq;
using System.Reflection;
using Mellatra.Core.Application.Badges.Interfaces;
using Mellatra.Core.Application.FeatureAccess.Interfaces;
using Mellatra.Core.Application.Navigation.Enumerations;
using System.Threading.Tasks;
using System.Collections.Generic;
using FragmentManager = AndroidX.Fragment.App.FragmentManager;
using AndroidView = Android.Views.View;
using AndroidFragmentManager = AndroidX.Fragment.App.FragmentManager;
using JalneTia.Common.Presentation.UserInterfaces.Interfaces;
using Android.Views;
using Android.Content;
using PermissionStatus = Microsoft.Maui.ApplicationModel.PermissionStatus;
using Page = Microsoft.Maui.Controls.Page;
using Android.Content.PM;
using ME.Leolin.Shortcutbadger;

namespace JalneTia
{
    public partial class MonoDroidUserInterfaceService : IUserInterfaceService
    {
        private readonly IBadgeService _badgeService;
        private readonly IFeatureAccessService _featureAccessService;
        private readonly MainActivity _mainActivity;
        private readonly AlertDialogHelper _alertDialogHelper;
        private readonly IModalService _modalService;

        /// <summary>
        /// Second place GetViewType looks when the type is not in the assembly that contains this
        /// class.
        /// </summary>
        private const string AndroidCommonAssemblyName = "JalneTia.Common";
        private int _applicationIconBadgeNumber;
        private int _newJobBadgeNumber = 0;
        private int _newEnquiryBadgeNumber = 0;

        public int ApplicationIconBadgeNumber
        {
            get => _applicationIconBadgeNumber;

            set
            {
                // Negative values are stored as 0; for example, -3 becomes 0, which makes the
                // change handler remove the icon badge. The handler runs on every set, even when
                // the value is unchanged.
                _applicationIconBadgeNumber = (value > 0) ? value : 0;
                OnApplicationIconBadgeNumberChanged();
            }
        }

        public int NewJobBadgeNumber
        {
            get => _newJobBadgeNumber;
            set
            {
                _newJobBadgeNumber = value;
                // The icon badge is the sum of both counts, so it is recalculated on every set.
                // Only that sum is clamped at zero; this count is stored and sent to the badge
                // service as given.
                RecalculateAppBadgeCount();
                _badgeService.SetBadgeCount(PageNavigationKey.ToDoNewJob, _newJobBadgeNumber);
            }
        }

        public int NewEnquiryBadgeNumber
        {
            get => _newEnquiryBadgeNumber;
            set
            {
                _newEnquiryBadgeNumber = value;
                RecalculateAppBadgeCount();
                _badgeService.SetBadgeCount(PageNavigationKey.PipelineNewEnquiry, _newEnquiryBadgeNumber);
            }
        }

        /// <summary>
        /// ModalStack lists pages bottom first, so the array ends with the topmost modal. A
        /// workspace page contributes its first view, and any other page contributes itself if it
        /// implements IView, otherwise null. With no application, main page or navigation, the
        /// result is empty.
        /// </summary>
        private IView[] ModalViews => (Microsoft.Maui.Controls.Application.Current?.MainPage?.Navigation?.ModalStack.ToArray() ?? Array.Empty<Page>())
            .Select(
                modalPage => modalPage is IWorkspace workspace
                    ? workspace.Views.FirstOrDefault()
                    : modalPage as IView
            )
            .ToArray()!;

        /// <summary>
        /// The topmost modal's view, or null when no modal is showing.
        /// </summary>
        public IView? CurrentModalView => ModalViews.LastOrDefault();
        IView[] IUserInterfaceService.ModalViews => ModalViews;
        IView? IUserInterfaceService.CurrentModalView => CurrentModalView;

        /// <summary>
        /// A Stack enumerates top first, so reversing it gives bottom-first order, matching
        /// ModalViews. The last element is then the top popover, which is what CurrentPopoverView
        /// reads. Each read builds a new array.
        /// </summary>
        public MonoDroidView[] PopoverViews => _popoverViews.Reverse().ToArray();
        IView[] IUserInterfaceService.PopoverViews => PopoverViews;
        public MonoDroidView? CurrentPopoverView =>  PopoverViews.Length > 0 ? PopoverViews[PopoverViews.Length - 1] : null;
        IView? IUserInterfaceService.CurrentPopoverView => CurrentPopoverView;

        private Stack<MonoDroidView> _popoverViews = new Stack<MonoDroidView>();

        /// <summary>
        /// Services are resolved from AppContext here, so they must be registered before this
        /// service is created.
        /// </summary>
        public MonoDroidUserInterfaceService(MainActivity mainActivity)
        {
            _badgeService = AppContext.GetService<IBadgeService>();
            _featureAccessService = AppContext.GetService<IFeatureAccessService>();
            _mainActivity = mainActivity;
            _alertDialogHelper = new AlertDialogHelper();
            _modalService = AppContext.GetService<IModalService>();
            _progressDialogHelper = new ProgressDialogHelper();
            _toastHelper = new ToastHelper(mainActivity);
        }

        /// <summary>
        /// Derives the view type name by keeping the text up to "View" at the first "ViewModel" and
        /// dropping the "Model" after it. For example, "App.Jobs.JobViewModel": the index is 12,
        /// Substring(0, 16) is "App.Jobs.JobView", and the text after index 21 is empty. Only that
        /// first occurrence is changed.
        /// </summary>
        public IView CreateView(ViewModel viewModel)
        {
            var viewModelFullName = viewModel.GetType().FullName;
            var viewModelNameIndex = viewModelFullName.IndexOf("ViewModel");

            // A name without "ViewModel" cannot be mapped, so an exception is raised instead of
            // guessing a type.
            if (viewModelNameIndex == -1)
            {
                throw new ArgumentException($"Cannot find view type for {viewModelFullName}");
            }

            var viewTypeName = viewModelFullName.Substring(0, viewModelNameIndex + 4);

            viewTypeName += viewModelFullName.Substring(viewModelNameIndex + 9, viewModelFullName.Length - (viewModelNameIndex + 9));

            var viewType = GetViewType(viewTypeName);

            // MAUI pages are constructed with the view model alone. Native views also take the
            // activity as their first constructor argument, and Activator throws if no matching
            // constructor exists.
            if (typeof(Page).IsAssignableFrom(viewType))
            {
                return (IView)Activator.CreateInstance(viewType, viewModel);
            }

            return (IView)Activator.CreateInstance(viewType, _mainActivity, viewModel);
        }

        /// <summary>
        /// Uses the view already held by the view model: a Page is returned as is, and any other
        /// view is wrapped in a NativeContentPage.
        /// </summary>
        public Page CreatePage(ViewModel viewModel)
        {
            var view = viewModel.View;

            return view is Page page
                ? page
                : new NativeContentPage(view);
        }

        public void DisposeView(IView view)
        {
            view.Dispose();
        }

        /// <summary>
        /// async void: the caller cannot await this and gets control back before the modal has
        /// finished showing.
        /// </summary>
        public async void PresentModalView(IView view, TransitionAnimation animation)
        {
            await PresentModalViewAsync(view, animation);
        }

        /// <summary>
        /// Only Slide counts as animated; every other transition value shows the page without
        /// animation.
        /// </summary>
        public async Task PresentModalViewAsync(IView view, TransitionAnimation animation)
        {
            var isAnimated = animation == TransitionAnimation.Slide;
            // Non-page views are wrapped, so the modal service always receives a MAUI page.
            var page = view as Page ?? new NativeContentPage(view);

            await _modalService.ShowAsync(page, isAnimated: isAnimated);
        }

        /// <summary>
        /// The returned task is already complete, so awaiting it does not wait for the modal to
        /// appear.
        /// </summary>
        public Task PresentSheetModalViewAsync(IView view, TransitionAnimation animation)
        {
            PresentModalView(view, animation);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Dismisses only when a modal is showing and its view model accepts the requestor;
        /// otherwise it returns false and nothing changes. DismissAsync is started but not awaited,
        /// so the dismissed event and disposal run before the page has necessarily left the screen.
        /// </summary>
        public bool DismissModalView(object requestor, TransitionAnimation animation)
        {
            var isAnimated = animation == TransitionAnimation.Slide;
            var currentModal = CurrentModalView;

            if (currentModal == null || !currentModal.ViewModel.DismissViewRequested(requestor))
            {
                return false;
            }

            _modalService.DismissAsync(isAnimated: isAnimated);
            currentModal.ViewModel.RaiseViewDismissed();
            DisposeView(currentModal);

            return true;
        }

        /// <summary>
        /// The callback runs right after the attempt, whether or not the dismissal was accepted.
        /// </summary>
        public bool DismissModalView(object requestor, TransitionAnimation animation, System.Action? callback)
        {
            var dismissResult = DismissModalView(requestor, animation);

            callback?.Invoke();

            return dismissResult;
        }

        /// <summary>
        /// Same checks as DismissModalView, but it waits for the modal service to finish before
        /// raising the dismissed event and disposing the view.
        /// </summary>
        public async Task<bool> DismissModalViewAsync(object requestor, TransitionAnimation animation)
        {
            var isAnimated = animation == TransitionAnimation.Slide;
            var currentModal = CurrentModalView;

            if (currentModal == null || !currentModal.ViewModel.DismissViewRequested(requestor))
            {
                return false;
            }

            await _modalService.DismissAsync(isAnimated: isAnimated);
            currentModal.ViewModel.RaiseViewDismissed();
            DisposeView(currentModal);

            return true;
        }

        #region Alert Dialoges

        public void Alert(string? title, string message, System.Action? callback)
        {
            _alertDialogHelper.Alert(title, message, callback);
        }

        public void Alert(string? title, string message)
        {
            _alertDialogHelper.Alert(title, message, null);
        }

        public void Alert(string? message)
        {
            _alertDialogHelper.Alert(null, message, null);
        }

        public void Alert(string? title, string message, AlertCustomButton okButton, AlertCustomButton customButton)
        {
            _alertDialogHelper.Alert(title, message, okButton, customButton);
        }

        public void Alert(string? title, string message, bool isCancelableOutsideMessageBox, System.Action? callback)
        {
            _alertDialogHelper.Alert(title, message, isCancelableOutsideMessageBox, callback);
        }

        public void AlertThreadSafe(string? title, string message, bool isCancelableOutsideMessageBox, System.Action? callback)
        {
            _alertDialogHelper.AlertThreadSafe(title, message, isCancelableOutsideMessageBox, callback);
        }

        public void Confirm(string? title, string message, MessageBoxButtons buttons, System.Action<bool> callback)
        {
            _alertDialogHelper.Confirm(title, message, buttons, callback);
        }

        public void Confirm(string? message, MessageBoxButtons buttons, System.Action<bool> callback)
        {
            _alertDialogHelper.Confirm(message, buttons, callback);
        }

        public async Task<bool> AlertAsync(string? title, string message, bool isCancelableOutsideMessageBox = false)
        {
            return await _alertDialogHelper.AlertAsync(title, message, isCancelableOutsideMessageBox);
        }

        public async Task<bool> ConfirmAsync(string? title, string message, MessageBoxButtons buttons)
        {
            return await _alertDialogHelper.ConfirmAsync(title, message, buttons);
        }

        public async Task<bool> ConfirmAsync(string? message, MessageBoxButtons buttons)
        {
            return await _alertDialogHelper.ConfirmAsync(message, buttons);
        }

        public async Task<bool> ConfirmAsync(string? title, string? message, string dismissButtonText, string confirmButtonText, bool isConfirmDestructive = false)
        {
            return await _alertDialogHelper.ConfirmAsync(title, message, dismissButtonText, confirmButtonText, isConfirmDestructive);
        }

        public async Task<(bool, bool?)> ConfirmWithSuppression(string? title, string? message, string dismissButtonText, string confirmButtonText, string suppressionMessage, bool isTwoStepProcess = false)
        {
            return await _alertDialogHelper.ConfirmWithSuppression(title, message, dismissButtonText, confirmButtonText, suppressionMessage);
        }

        public async Task<bool> TypeToConfirm(string? title, string? message, string keyword, string dismissButtonText, string confirmButtonText, bool isConfirmDestructive = false)
        { 
            return await _alertDialogHelper.TypeToConfirm(title, message, keyword, dismissButtonText, confirmButtonText, isConfirmDestructive);
        }

        public async Task<(bool, string)> ConfirmWithInput(string? title, string? message, string dismissButtonText, string confirmButtonText, bool isConfirmDestructive = false)
        {
            return await _alertDialogHelper.ConfirmWithInput(title, message, dismissButtonText, confirmButtonText, isConfirmDestructive);
        }

        public async Task<AlertDialogOptionResultType> ConfirmAsync(ConfirmDialogData data)
        {
            return await _alertDialogHelper.Confirm(data);
        }

        public void DismissAllAlert()
        {
            _alertDialogHelper.DismissAll();
        }

        #endregion

        /// <summary>
        /// Builds the action sheet in the current MAUI activity and shows it in a dialog, at full
        /// width and the sheet's popover height. The activity is assumed non-null.
        /// </summary>
        public void PresentActionSheet(string title, IEnumerable<ActionSheetItem> items, bool presentAtLastTouchLocation, bool isAnimated)
        {
            var currentActivity = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity!;
            var actionSheet = new ActionSheet(currentActivity, title, items.ToArray());
            var dialog = new ActionSheetDialog(currentActivity);
            var height = actionSheet.SizeInPopover.Height;

            actionSheet.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, height);

            dialog.SetContentView(actionSheet);
            dialog.Show();
        }

        /// <summary>
        /// Popovers are shown as ordinary modals: animated maps to Slide, otherwise None, which
        /// shows the page without animation.
        /// </summary>
        public void PresentPopover(IView view, bool presentAtLastTouchLocation, bool isAnimated)
        {
            var animation = isAnimated ? TransitionAnimation.Slide : TransitionAnimation.None;

            PresentModalView(view, animation);
        }

        /// <summary>
        /// Removes the topmost modal, under the same requestor check as DismissModalView.
        /// </summary>
        public bool DismissPopover(object requestor, bool isAnimated)
        {
            var animation = isAnimated ? TransitionAnimation.Slide : TransitionAnimation.None;
            return DismissModalView(requestor, animation);
        }

        public void ShowBusyIndicator(string title)
        {
            _progressDialogHelper.Show(title);
        }

        public void ShowBusyIndicator()
        {
            _progressDialogHelper.Show(AppStrings.Loading);
        }

        public void HideBusyIndicator()
        {
            _progressDialogHelper.Hide();
        }

        public void ShowProgressIndicator(string title, float progress)
        {
            _progressDialogHelper.ShowProgress(title, progress);
        }

        /// <summary>
        /// Runs the callback at once without showing anything; a null callback is ignored.
        /// </summary>
        public void PerformValidationAlert(System.Action? callback)
        {
            callback?.Invoke();
        }

        public void PerformValidationAlert(System.Action? callback, IView currentView)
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

        /// <summary>
        /// Looks first in the assembly that contains this class, then in the assembly named by
        /// AndroidCommonAssemblyName, and throws when neither has the type.
        /// </summary>
        private Type GetViewType(string viewTypeName)
        {
            var viewType = GetType().Assembly.GetType(viewTypeName);

            if (viewType == null)
            {
                viewType = Type.GetType(viewTypeName + ", " + AndroidCommonAssemblyName);
                
                if (viewType == null)
                {
                    throw new ArgumentException($"Cannot find view type {viewTypeName}");
                }
            }

            return viewType;
        }

        /// <summary>
        /// Does nothing when there is no activity instance. A positive count is applied to the
        /// icon; zero removes the badge. ShortcutBadger failures are wrapped and passed to
        /// ExceptionHelper instead of propagating, so a badge error does not break the badge-count
        /// setters.
        /// </summary>
        private void OnApplicationIconBadgeNumberChanged()
        {
            if (MainActivity.Instance == null)
            {
                return;
            }

            try
            {
                if (_applicationIconBadgeNumber > 0)
                {
                    ShortcutBadger.ApplyCount(MainActivity.Instance, _applicationIconBadgeNumber);
                }
                else
                {
                    ShortcutBadger.RemoveCount(MainActivity.Instance);
                }
            }
            catch (Exception exception)
            {
                ExceptionHelper.HandleException(new ShortcutBadgerException("Failed to apply app icon badge number", exception));
            }
        }

        private void RecalculateAppBadgeCount()
        {
            // Going through the property rather than the field clamps the sum and applies it; for
            // example, 3 new jobs and 2 enquiries give an icon badge of 5.
            ApplicationIconBadgeNumber = _newJobBadgeNumber + _newEnquiryBadgeNumber;
        }
    }
}
