/*
 * Screen with a toolbar, a content area and an optional floating action button, inflated from a
 * layout in the constructor. Subclasses fill the toolbar and content through virtual Initialize
 * hooks that run during construction. When UseFloatingActionButton is on, the button is shown in
 * OnShow and hidden through HideFab. HideFab is called by both the ViewModel's Navigating callback
 * and the workspace's FinaliseCurrentView event, and OnUnbind unsubscribes it from that event.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Threading.Tasks;

namespace JalneTia
{
	public class ToolBarContentView<TViewModel>
		: MonoDroidView<TViewModel>
		where TViewModel : ViewModel
	{
		protected ToolBar ToolBar { get; }
		protected ContentHolder ContentHolder { get; }
		protected FloatingActionButton FloatingActionButton { get; }

		protected virtual bool UseFloatingActionButton => false;
		protected virtual bool FabMoveToLeft => false;

		public ToolBarContentView(MainActivity mainActivity, TViewModel viewModel)
			: base(mainActivity, viewModel)
		{
			SetContentView(Resource.Layout.ToolBarContentView);

			ToolBar = FindViewById<ToolBar>(Resource.Id.ToolBar);
			ContentHolder = FindViewById<ContentHolder>(Resource.Id.ContentHolder);
			FloatingActionButton = FindViewById<FloatingActionButton>(Resource.Id.FloatingActionButton);
			
			// This virtual call runs from the constructor, so subclass overrides of the Initialize
			// hooks run before the subclass constructor body.
			Initialize(ToolBar, ContentHolder);
		}

		protected override void OnUnbind()
		{
			if(ViewModel?.Workspace != null)
			{
				ViewModel.Workspace.FinaliseCurrentView -= HideFab;
			}

			ToolBar?.Unbind();
			ContentHolder?.Unbind();
			
			base.OnUnbind();
		}

		protected virtual void Initialize(ToolBar toolBar, ContentHolder contentHolder)
		{
			// Layout is suspended while the toolbar is set up and resumed in finally, even if
			// setup throws.
			toolBar.SuspendLayout();
			try
			{
				InitializeToolBar(toolBar);
			}
			finally
			{
				toolBar.ResumeLayout();
			}

			InitializeContent(contentHolder);
			InitializeFab();
		}

		protected virtual void InitializeToolBar(ToolBar toolBar)
		{
		}

		protected virtual void InitializeContent(ContentHolder contentHolder)
		{
		}

		protected virtual void InitializeFab()
		{
			if (!UseFloatingActionButton)
			{
				return;
			}

			if (FabMoveToLeft)
			{
				// Copies the current parameters, then pins the button to the bottom-left corner
				// with a 16 pixel margin on each side.
				var fabLayoutParams = new RelativeLayout.LayoutParams(FloatingActionButton.LayoutParameters);
				fabLayoutParams.AddRule(LayoutRules.AlignParentLeft);
				fabLayoutParams.AddRule(LayoutRules.AlignParentBottom);
				fabLayoutParams.SetMargins(16, 16, 16, 16);
				FloatingActionButton.LayoutParameters = fabLayoutParams;
			}
			
			ViewModel.Navigating = async () => await HideFab();
			// This needs ViewModel.Workspace to be set when the view is constructed, and the same
			// workspace is used to unsubscribe in OnUnbind.
			ViewModel.Workspace.FinaliseCurrentView += HideFab;
		}

		protected override async void OnShow()
		{
			if (UseFloatingActionButton)
			{
				FloatingActionButton.Show();
			}

			// A group content view takes focus with its children blocked; otherwise the content
			// view itself requests focus.
			if (ContentHolder.ContentView is ViewGroup viewGroup)
			{
				viewGroup.RequestFocusBlockDescendants();
			}
			else
			{
				ContentHolder.ContentView?.RequestFocus();
				base.OnShow();
			}
		}

		private async Task HideFab()
		{
			if (this != Workspace.CurrentView)
			{
				// If we aren't the current view we shouldn't hide the fab
				return;
			}

			if (!UseFloatingActionButton)
			{
				return;
			}

			FloatingActionButton.Hide();
		}
	}
}
