/*
 * Shows a labelled list row that, when tapped, opens a dialog page on the current workspace and
 * watches for that page to leave it. A tap builds a fresh toolbar-and-content view model, lets
 * ConfigureDialog set it up, and pushes its view. It then listens to the workspace's ViewsChanged
 * until that view is gone, at which point OnPopFromWorkspace runs. Workspace and ViewModel hold
 * the state of the dialog that is open now, and subclasses hook in through the virtual methods and
 * the two events.
 */
using Android.Content;
using Android.Util;

using JalneTia.Common.Presentation.UserInterfaces.Interfaces;

namespace JalneTia
{
	public class ListDialogView : ListLabelledTextView
	{
		/// <summary>
		/// Set on each push and set back to null by PopFromWorkspace and PopFromWorkspaceAsync.
		/// </summary>
		protected IWorkspace Workspace { get; private set; }

		protected ViewModel ViewModel { get; private set; }

		public bool AutoUpdateRightItemAccessoryType { get; set; }

		/// <summary>
		/// Changing enablement refreshes the arrow unless AutoUpdateRightItemAccessoryType has been
		/// turned off.
		/// </summary>
		public override bool IsEnabled
		{
			get { return base.IsEnabled; }
			set
			{
				base.IsEnabled = value;

				if (AutoUpdateRightItemAccessoryType)
				{
					UpdateRightItemAccessoryType();
				}
			}
		}

		public event EventHandler BeforePushOnToWorkspace;
		public event EventHandler AfterPopFromWorkspace;

		public ListDialogView(Context context, string labelText) : base(context, labelText)
		{
		}

		public ListDialogView(Context context) : base(context)
		{
		}

		public ListDialogView(Context context, IAttributeSet? attrs) : base(context, attrs)
		{
		}

		protected ListDialogView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		public ListDialogView(Context context, IAttributeSet? attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		protected override void InitializeView()
		{
			base.InitializeView();

			// Auto-update starts on, so a row that starts disabled shows no arrow.
			AutoUpdateRightItemAccessoryType = true;
			UpdateRightItemAccessoryType();
		}

		protected virtual void UpdateRightItemAccessoryType()
		{
			RightItemAccessoryType = IsEnabled ? ListItemAccessoryType.Arrow : ListItemAccessoryType.Gone;
		}

		protected override void OnItemClick()
		{
			IWorkspace workspace = AppContext.GetService<JalneTia.Common.Presentation.UserInterfaces.Interfaces.IPageManager>().GetCurrentNavigationPage() as IWorkspace;
			PushOnToWorkspace(workspace);
			this.PlayClickSoundEffect();
		}

		public virtual void PushOnToWorkspace(IWorkspace workspace)
		{
			RaiseBeforePushOnToWorkspace();

			Workspace = workspace;

			// A new view model is built on every push, so nothing from an earlier opening is
			// reused.
			ViewModel = CreateDialogViewModel();

			Workspace.PushView(ViewModel.View, TransitionAnimation.Slide);
			OnPushOnToWorkspace(workspace);
			// Subscribed only after the push; the handler removes itself once the dialog view is
			// no longer among the workspace's views.
			Workspace.ViewsChanged += Workspace_ViewsChanged;
		}

		public virtual void PopFromWorkspace(bool isAnimated = true)
		{
			TransitionAnimation transitionAnimation = isAnimated ? TransitionAnimation.Slide : TransitionAnimation.None;
			// Pops this row view with a slide unless isAnimated is false, then forgets the
			// workspace before AfterPopFromWorkspace is raised.
			Workspace.PopView(this, transitionAnimation);
			Workspace = null;

			RaiseAfterPopFromWorkspace();
		}

		public virtual async Task PopFromWorkspaceAsync(bool isAnimated)
		{
			TransitionAnimation transitionAnimation = isAnimated ? TransitionAnimation.Slide : TransitionAnimation.None;
			await Workspace.PopViewAsync(this, transitionAnimation);
			Workspace = null;

			RaiseAfterPopFromWorkspace();
		}

		private ToolBarContentViewModel CreateDialogViewModel()
		{
			ToolBarContentViewModel result = new ToolBarContentViewModel();
			ToolBarContentView view = (ToolBarContentView)result.View;

			ConfigureDialog(view.ToolBar, view.ContentHolder);

			return result;
		}

		protected virtual void ConfigureDialog(ToolBar toolBar, ContentHolder contentHolder)
		{
			// The default only titles the toolbar with the row's label; overrides can also fill
			// contentHolder.
			toolBar.Title = LabelText;
		}

		private void Workspace_ViewsChanged(object sender, EventArgs e)
		{
			IWorkspace workspace = sender as IWorkspace;

			if (workspace == null) return;
			// A view counts as the dialog if it is ViewModel.View itself or a NativeContentPage
			// whose NativeView is ViewModel.View; any match means the dialog is still shown, so
			// nothing happens.
			if (workspace.Views.Any(view =>
			{
#pragma warning disable 0618
				NativeContentPage whang = view as NativeContentPage;
#pragma warning restore 0618
				if (whang == null)
				{
					return ViewModel.View == view;
				}
				else
				{
					return whang.NativeView == ViewModel.View;
				}
			})) return;

			workspace.ViewsChanged -= Workspace_ViewsChanged;
			// Passes the stored Workspace property, not sender.
			OnPopFromWorkspace(Workspace);
		}

		protected virtual void OnPushOnToWorkspace(IWorkspace workspace) { }
		protected virtual void OnPopFromWorkspace(IWorkspace workspace) { }

		private void RaiseBeforePushOnToWorkspace()
		{
			if (BeforePushOnToWorkspace != null)
			{
				BeforePushOnToWorkspace(this, EventArgs.Empty);
			}
		}

		private void RaiseAfterPopFromWorkspace()
		{
			if (AfterPopFromWorkspace != null)
			{
				AfterPopFromWorkspace(this, EventArgs.Empty);
			}
		}
	}
}
