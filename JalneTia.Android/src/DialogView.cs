/*
 * Base view for full-screen dialogs shown inside a toolbar screen. Each push or present call
 * builds a new ToolBarContentViewModel and passes its toolbar and content holder to the
 * ConfigureDialog hook, where subclasses fill them. It then stores that view model and shows it as
 * a workspace page, a modal or a popover. The matching pop or dismiss call acts on the stored view
 * model, so it must follow a push or present. When the view leaves the window, it hides the soft
 * keyboard first.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace JalneTia
{
	//This class is a base class for all views that should be 
    //Full screen with back button and save/cancel
	public class DialogView : ContentHolder
	{
        /// <summary>
        /// Replaced on every push or present, and null until the first one.
        /// </summary>
        protected ViewModel ViewModel { get; private set; }

        public DialogView(Context context) : base(context)
        {
            Initialize();
        }

        public DialogView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected DialogView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public DialogView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        private ToolBarContentViewModel CreateDialogViewModel(ViewPresentationStyle viewPresentationStyle)
        {
            var viewModel = new ToolBarContentViewModel();
            // The cast assumes the new view model's View is a ToolBarContentView, whose toolbar
            // and content holder already exist when ConfigureDialog runs.
            var contentView = (ToolBarContentView)viewModel.View;

            ConfigureDialog(viewPresentationStyle, contentView.ToolBar, contentView.ContentHolder);

            return viewModel;
        }

        /// <summary>
        /// Does nothing by default; subclasses override it to set the toolbar buttons and content
        /// for the given presentation style.
        /// </summary>
        protected virtual void ConfigureDialog(ViewPresentationStyle viewPresentationStyle, ToolBar toolBar, ContentHolder contentHolder)
        {
        }

		public void PushOnToWorkspace(MonoDroidWorkspace workspace)
		{
			ViewModel = CreateDialogViewModel(ViewPresentationStyle.Workspace);
			ViewModel.Workspace = workspace;
			ViewModel.PushViewOnToWorkspace();
		}

		public void PopFromWorkspace()
		{
			ViewModel.PopViewFromWorkspace();
		}

		public void PresentModalView()
		{
			ViewModel = CreateDialogViewModel(ViewPresentationStyle.Modal);
			ViewModel.PresentModalView();
		}

        public void DismissModalView()
        {
            ViewModel.DismissModalView();
        }

		public void PresentPopover(bool showAtLastTouchLocation)
		{
			ViewModel = CreateDialogViewModel(ViewPresentationStyle.Popover);
			ViewModel.PresentPopover(showAtLastTouchLocation);
		}

        public void DismissPopover()
        {
            ViewModel.DismissPopover();
        }

        /// <summary>
        /// The keyboard is hidden before the window token goes away with detaching.
        /// </summary>
        protected override void OnDetachedFromWindow()
        {
            ToggleKeyboard();
            
            base.OnDetachedFromWindow();
        }

        // Hide the keyboard
        private void ToggleKeyboard()
        {
            (Context.GetSystemService(Context.InputMethodService) as InputMethodManager)?.
                HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
        }
    }
}
