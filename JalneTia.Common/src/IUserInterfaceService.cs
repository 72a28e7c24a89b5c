/*
 * Declares the UI service for creating and disposing views, presenting and dismissing modal, sheet
 * and popover views, and showing alerts, confirmations, action sheets, info bars and indicators.
 * Many operations come both callback-based and Task-returning, so each caller picks one style.
 * Modal and popover dismissal take a requestor object and return a bool, and the current modal and
 * popover views are exposed next to their full arrays.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalneTia
{
    public interface IUserInterfaceService
    {
        int ApplicationIconBadgeNumber { get; set; }

        int NewJobBadgeNumber { get; set; }

        int NewEnquiryBadgeNumber { get; set; }

        IView CreateView(ViewModel viewModel);

        void DisposeView(IView view);

        Task PresentModalViewAsync(IView view, TransitionAnimation animation);

        void PresentModalView(IView view, TransitionAnimation animation);

        Task PresentSheetModalViewAsync(IView view, TransitionAnimation animation);

        /// <summary>
        /// Both sync overloads return a bool, the second also taking a callback; the async form
        /// wraps that bool in a Task.
        /// </summary>
        bool DismissModalView(object requestor, TransitionAnimation animation);

        bool DismissModalView(object requestor, TransitionAnimation animation, Action callback);

        Task<bool> DismissModalViewAsync(object requestor, TransitionAnimation animation);

        IView[] ModalViews { get; }

        IView CurrentModalView { get; }

        IView[] PopoverViews { get; }

        IView CurrentPopoverView { get; }

        void Alert(string title, string message, Action callback);

        void Alert(string title, string message);

        void Alert(string title, string message, bool isCancelableOutsideMessageBox, Action callback);

        void Alert(string message);

        void AlertThreadSafe(string title, string message, bool isCancelableOutsideMessageBox, Action callback);

        void Alert(
            string title,
            string message,
            AlertCustomButton okButton,
            AlertCustomButton customButton);

        void Confirm(
            string title,
            string message,
            MessageBoxButtons buttons,
            Action<bool> callback);

        void Confirm(
            string message,
            MessageBoxButtons buttons,
            Action<bool> callback);

        /// <summary>
        /// The optional flag defaults to false when omitted, and the Task resolves to a bool rather
        /// than completing with no value.
        /// </summary>
        Task<bool> AlertAsync(
            string title,
            string message, 
            bool isCancelableOutsideMessageBox = false);

        Task<bool> ConfirmAsync(
            string title,
            string message,
            MessageBoxButtons buttons);

        Task<bool> ConfirmAsync(
            string message,
            MessageBoxButtons buttons);    

        Task<bool> ConfirmAsync(
            string title,
            string message,
            string dismissButtonText,
            string confirmButtonText,
            bool isConfirmDestructive = false);

        /// <summary>
        /// Resolves to a bool paired with a nullable bool, so callers must handle the second item
        /// being null.
        /// </summary>
        Task<ValueTuple<bool, bool?>> ConfirmWithSuppression(
            string title,
            string message,
            string dismissButtonText,
            string confirmButtonText,
            string suppressionMessage,
            bool isTwoStepProcess = false);

        Task<bool> TypeToConfirm(
            string title,
            string message,
            string keyword,
            string dismissButtonText,
            string confirmButtonText,
            bool isConfirmDestructive = false);

        /// <summary>
        /// Resolves to a bool paired with a string, read through the tuple's Item1 and Item2.
        /// </summary>
        Task<ValueTuple<bool, string>> ConfirmWithInput(
            string title,
            string message,
            string dismissButtonText,
            string confirmButtonText,
            bool isConfirmDestructive = false);

        /// <summary>
        /// Unlike the other ConfirmAsync overloads, this takes its settings in one
        /// ConfirmDialogData object and resolves to an AlertDialogOptionResultType rather than a
        /// bool.
        /// </summary>
        Task<AlertDialogOptionResultType> ConfirmAsync(ConfirmDialogData data);

        void PresentActionSheet(
            string title,
            IEnumerable<ActionSheetItem> items,
            bool presentAtLastTouchLocation,
            bool isAnimated);

        void PresentPopover(IView view, bool presentAtLastTouchLocation, bool isAnimated);

        bool DismissPopover(object requestor, bool isAnimated);

        /// <summary>
        /// The Obsolete attribute on these four members makes each call site raise a compiler
        /// warning while still compiling.
        /// </summary>
        [Obsolete("This is deprecated. Use new IBusyIndicatorService instead.")]
        void ShowBusyIndicator(string title);

        [Obsolete("This is deprecated. Use new IBusyIndicatorService instead.")]
        void ShowBusyIndicator();

        [Obsolete("This is deprecated. Use new IBusyIndicatorService instead.")]
        void HideBusyIndicator();

        [Obsolete("This is deprecated. Use new IBusyIndicatorService instead.")]
        void ShowProgressIndicator(string title, float progress);

        /// <summary>
        /// The overload without a TimeSpan leaves the display duration up to the implementation.
        /// </summary>
        void ShowInfoBar(string infoText, TimeSpan duration);

        void ShowInfoBar(string infoText);
    }
}
