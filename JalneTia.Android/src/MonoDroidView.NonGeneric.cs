/*
 * Base class for native Android views driven by a view model. The constructor stores the activity
 * and view model, reads dialog and popover sizes from dimension resources and makes the view
 * focusable. Attaching to or detaching from a window schedules OnShow or OnHide on the main thread
 * through the threading service. The dialog back button asks the user-interface service to dismiss
 * the top modal. Dispose disposes the view model, then calls Unbind, then marks the view disposed.
 */
using System;
using System.Drawing;

using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Content;
using Android.Webkit;
using Android.Widget;

using Encoding = System.Text.Encoding;
using System.Diagnostics.CodeAnalysis;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

namespace JalneTia
{
    public class MonoDroidView : ContentHolder, IView, IDisposable, IBind, IUnbind
    {
        public Guid? _viewId;

        public Guid? ViewId
        {
            // A new GUID is assigned on first read and reused afterwards, so the getter never
            // returns null.
            get => _viewId ??= Guid.NewGuid();
        }

        public MainActivity MainActivity { get; private set; }
        public ViewModel ViewModel { get; protected set; }
        public bool IsDisposed { get; private set; } = false;
        public ModalDialogPresentationStyle ModalDialogStyle { get; set; } = ModalDialogPresentationStyle.Centred;
        public System.Drawing.Size SizeInDialog { get; set; }
        public System.Drawing.Size SizeInPopover { get; set; }
        public EasyCoachMark.Toolbox.AndroidECViewManager CoachMarkViewManager { get; protected set; }

        public IWorkspace Workspace => ViewModel.Workspace;

        public IWorkspace CurrentWorkspace
        {
            get => ViewModel.CurrentWorkspace;
            set => ViewModel.CurrentWorkspace = value;
        }

        protected DeviceType DeviceType => ServiceManager.DeviceService.DeviceType;

        public MonoDroidView(MainActivity mainActivity, ViewModel viewModel) : base(mainActivity)
        {
            MainActivity = mainActivity;
            ViewModel = viewModel;
            CoachMarkViewManager = new EasyCoachMark.Toolbox.AndroidECViewManager(mainActivity);
            IsDisposed = false;

            // GetDimensionPixelSize converts the resource dimensions to whole pixels for the
            // current screen density.
            SizeInDialog = new System.Drawing.Size(Resources!.GetDimensionPixelSize(Resource.Dimension.modal_dialog_width), Resources!.GetDimensionPixelSize(Resource.Dimension.modal_dialog_height));
            SizeInPopover = new System.Drawing.Size(Resources!.GetDimensionPixelSize(Resource.Dimension.popover_width), Resources!.GetDimensionPixelSize(Resource.Dimension.popover_height));

            Focusable = true;
            FocusableInTouchMode = true;
        }

        public bool PopFromWorkspace(bool isAnimated = true)
        {
            var animation = isAnimated ? TransitionAnimation.Slide : TransitionAnimation.None;
            
            // Requires a current workspace. The workspace is asked to pop this view with Slide
            // when animated, otherwise with None.
            return CurrentWorkspace!.PopView(this, animation);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

            // Queued through BeginInvokeOnMainThread, so OnShow runs later on the UI thread rather
            // than inside the attach callback; OnHide is scheduled the same way.
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(() => OnShow());
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();

            ServiceManager.ThreadingService.BeginInvokeOnMainThread(() => OnHide());
        }

        protected virtual void OnShow() { }
        protected virtual void OnHide() { }

        public virtual void RestoreView() { }

        /// <summary>
        /// IsDisposed is set only after the view model is disposed and Unbind has completed.
        /// </summary>
        public void Dispose()
        {
            ViewModel.Dispose();
            Unbind();
            IsDisposed = true;
        }

        /// <summary>
        /// The item must be a ViewModel or the cast throws. It replaces the current view model
        /// before subclasses react in OnBind.
        /// </summary>
        public void Bind(object item)
        {
            ViewModel = (ViewModel)item;

            OnBind();
        }

        protected virtual void OnBind() {}

        public void DialogBackPressed()
        {
            OnDialogBackPressed();
        }

        /// <summary>
        /// Default back handling passes this view as the requestor; the top modal's view model
        /// decides whether to accept the dismissal.
        /// </summary>
        protected virtual void OnDialogBackPressed()
        {
            ServiceManager.UserInterfaceService.DismissModalView(this, TransitionAnimation.Slide);
        }
    }
}
