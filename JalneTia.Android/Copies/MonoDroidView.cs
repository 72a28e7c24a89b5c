/*
 * Base Android view that couples a native content view with its ViewModel and the MainActivity,
 * and reaches the workspace stack it sits on through the ViewModel's workspace properties.
 * Attaching to and detaching from the window queue OnShow and OnHide on the main thread.
 * Subclasses override these hooks along with OnBind, RestoreView and OnDialogBackPressed. Dispose
 * releases the ViewModel, unbinds, and then flags the view as disposed.
 */
using Android.Content;
using Android.Views;
using System.Drawing;
using EasyCoachMark.Toolbox;
using EasyCoachMark.Toolbox.TooltipView;

namespace JalneTia
{
	public class MonoDroidView 
		: ContentHolder
		, IView
	{
		public MainActivity MainActivity { get; private set; }
		public ViewModel ViewModel { get; protected set; }
		public bool IsDisposed { get; private set; }
		public ModalDialogPresentationStyle ModalDialogStyle { get; set; }
		public Size SizeInDialog { get; set; }
		public Size SizeInPopover { get; set; }
        public AndroidECViewManager CoachMarkViewManager { get; protected set; }

		public MonoDroidWorkspace Workspace => ViewModel.Workspace as MonoDroidWorkspace;

		public MonoDroidWorkspace CurrentWorkspace
		{
			get => ViewModel.CurrentWorkspace as MonoDroidWorkspace;
			set => ViewModel.CurrentWorkspace = value;
		}

		protected DeviceType DeviceType => ServiceManager.DeviceService.DeviceType;
		protected DeviceInfo DeviceInfo => ServiceManager.DeviceService.DeviceInfo;

		// Generally will be overridden in most cases (when this will be cached, because it won't be created new every time)
		public virtual bool IsCacheable => false;
		
		public MonoDroidView(MainActivity mainActivity, ViewModel viewModel)
			: base((Context)mainActivity)
		{
			MainActivity = mainActivity;
			ViewModel = viewModel;
		    CoachMarkViewManager = new AndroidECViewManager(mainActivity);

            IsDisposed = false;
            ModalDialogStyle = ModalDialogPresentationStyle.Centred;
			// Dialog and popover sizes come from dimension resources in pixels and are read once
			// at construction.
			SizeInDialog = new Size(Resources.GetDimensionPixelSize(Resource.Dimension.modal_dialog_width), Resources.GetDimensionPixelSize(Resource.Dimension.modal_dialog_height));
			SizeInPopover = new Size(Resources.GetDimensionPixelSize(Resource.Dimension.popover_width), Resources.GetDimensionPixelSize(Resource.Dimension.popover_height));
			Focusable = true;
			FocusableInTouchMode = true;
		}

		public bool PopFromWorkspace(bool isAnimated)
		{
			var animation = isAnimated ? TransitionAnimation.AnimateLeft : TransitionAnimation.None;
			// PopView pops the workspace's top view. This view is passed only as the requestor its
			// ViewModel may check before agreeing, and the result is false when the dismissal is
			// refused.
			return CurrentWorkspace.PopView(this, animation);
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
            // OnShow is queued on the main thread rather than run inside the attach callback;
            // OnHide on detach works the same way.
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(() => OnShow());
		}

		protected override void OnDetachedFromWindow()
		{
			base.OnDetachedFromWindow();
            ServiceManager.ThreadingService.BeginInvokeOnMainThread(() => OnHide());
        }

        protected virtual void OnShow()
	    {
	    }

	    protected virtual void OnHide()
	    {
	    }

        public virtual void RestoreView()
		{
		}

        public void ShowAfterModal()
		{
			ServiceManager.ThreadingService.BeginInvokeOnMainThread(OnShow);
		}

		public void Dispose()
		{
			// The ViewModel is disposed before Unbind, and IsDisposed is set only after both calls
			// return.
			ViewModel.Dispose();
			Unbind();

			IsDisposed = true;
		}

		public void Bind(object item)
		{
			// The cast throws for an item that isn't a ViewModel, and the new model is in place
			// before OnBind runs.
			ViewModel = (ViewModel)item;
			OnBind();
		}

		protected virtual void OnBind()
		{
		}
		/// <summary>
		/// An android specific method that allows the back press behaviour to be overridden
		/// </summary>
		public void DialogBackPressed()
		{
			OnDialogBackPressed();
		}

		/// <summary>
		/// Handles the default back press behaviour 
		/// </summary>
		protected virtual void OnDialogBackPressed()
		{
			// By default, back press dismisses this view as a modal with a left animation.
			ServiceManager.UserInterfaceService.DismissModalView(this,TransitionAnimation.AnimateLeft);
		}
	}
}
