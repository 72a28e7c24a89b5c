/*
 * Makes a labelled row open a dialog view when clicked, and tracks that dialog until it leaves the
 * parent workspace. OnItemClick finds the parent workspace and calls PushOnToWorkspace. That
 * raises BeforePushOnToWorkspace, builds a new ToolBarContentViewModel through the overridable
 * ConfigureDialog, pushes its view and calls OnPushOnToWorkspace. It then listens to ViewsChanged
 * until the dialog view is gone, and at that point calls OnPopFromWorkspace. PopFromWorkspace pops
 * the view, clears Workspace and raises AfterPopFromWorkspace.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Util;
using JalneTia;
using EventArgs = System.EventArgs;

namespace JalneTia
{
	public class ListDialogView : ListLabelledTextView
	{
		/// <summary>
		/// Occurs before pushed on to the workspace
		/// </summary>
		public event EventHandler BeforePushOnToWorkspace;
		/// <summary>
		/// Occurs after popped from the workspace
		/// </summary>
		public event EventHandler AfterPopFromWorkspace;
		
        #region Properties

		/// <summary>
		/// Gets the MonoDroidWorkspace.
		/// </summary>
		protected MonoDroidWorkspace Workspace { get; private set; }

		/// <summary>
		/// Gets the dialog's view model.
		/// </summary>
		protected ViewModel ViewModel { get; private set; }

		/// <summary>
		/// Whether to automatically change the right item accessory type based on the IsEnabled property
		/// </summary>
		public bool AutoUpdateRightItemAccessoryType
		{
			get; set; 
		}

		public override bool IsEnabled
		{
			get
			{
				return base.IsEnabled;
			}
			set 
			{
				base.IsEnabled = value;

				// The accessory follows IsEnabled only while AutoUpdateRightItemAccessoryType is
				// true; with it false, the accessory keeps whatever it was last set to.
				if (AutoUpdateRightItemAccessoryType)
					UpdateRightItemAccessoryType();
			}
		}

	    #endregion

	    #region Constructors

		public ListDialogView(Context context, string labelText) : base(context, labelText)
		{
			Initialize();
		}

		public ListDialogView(Context context) : base(context)
		{
			Initialize();
		}

		public ListDialogView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ListDialogView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListDialogView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

	    #endregion
		
		/// <summary>
		/// Do additional initialization for this view.
		/// </summary>
		void Initialize()
		{
			// Each constructor runs this, so every row starts with auto-update on and an accessory
			// matching its starting enabled state.
			AutoUpdateRightItemAccessoryType = true;

			UpdateRightItemAccessoryType();
		}
		
		/// <summary>
		/// (Ovridable) Update the right item accessory type.
		/// </summary>
		protected virtual void UpdateRightItemAccessoryType()
		{
			// An enabled row shows an arrow, hinting that it opens a dialog; a disabled row hides
			// the accessory.
			RightItemAccessoryType = IsEnabled ? ListItemAccessoryType.Arrow : ListItemAccessoryType.Gone;
		}

		protected override void OnItemClick()
		{
			// The workspace is looked up through this view's parents on each click, not cached.
			var workspace = MonoDroidWorkspace.FindParentWorkspace(this);
			PushOnToWorkspace(workspace);

			this.PlayClickSoundEffect();
		}
		
		public void PushOnToWorkspace(MonoDroidWorkspace workspace)
		{
			// Raised before Workspace is assigned, so handlers still see the previous value of
			// Workspace.
			RaiseBeforePushOnToWorkspace();

			Workspace = workspace;

			// A new view model is made on every push, so ConfigureDialog runs again each time the
			// dialog opens.
			ViewModel = CreateDialogViewModel();
			Workspace.PushView(ViewModel.View, TransitionAnimation.Push);

			OnPushOnToWorkspace(workspace);

			// Subscribed after the push, so the handler only reacts to changes that follow it.
			Workspace.ViewsChanged += Workspace_ViewsChanged;
		}

		public void PopFromWorkspace(bool isAnimated)
		{
			var transition = isAnimated ? TransitionAnimation.Push : TransitionAnimation.None; 
			// Workspace must have been set by an earlier PushOnToWorkspace; it is cleared right
			// after the pop.
			Workspace.PopView(this, transition);
			Workspace = null;

			RaiseAfterPopFromWorkspace();
		}

		ToolBarContentViewModel CreateDialogViewModel()
		{
            var viewModel = new ToolBarContentViewModel();

			var view = (ToolBarContentView)viewModel.View;
			// The toolbar and content are filled in before the view is pushed, so the dialog
			// appears complete.
			ConfigureDialog(view.ToolBar, view.ContentHolder);
			
			return viewModel;
		}

		protected virtual void ConfigureDialog(ToolBar toolBar, ContentHolder contentHolder)
		{
			// The base configuration only titles the toolbar with the row's label; overrides call
			// it and then add their own content.
			toolBar.Title = LabelText;
		}
		
		/// <summary>
		/// Handles the ViewModels changed event.
		/// </summary>
		void Workspace_ViewsChanged(object sender, EventArgs e)
		{
			// While the dialog view is still among the workspace's views nothing happens; once it
			// is gone, the handler unsubscribes, so OnPopFromWorkspace runs once per push.
			if (Workspace.Views.Contains(ViewModel.View))
				return;

			Workspace.ViewsChanged -= Workspace_ViewsChanged;
			OnPopFromWorkspace(Workspace);
		}

		protected virtual void OnPushOnToWorkspace(MonoDroidWorkspace workspace)
		{
		}

		protected virtual void OnPopFromWorkspace(MonoDroidWorkspace workspace)
		{
		}
		
		private void RaiseBeforePushOnToWorkspace()
		{
			BeforePushOnToWorkspace?.Invoke(this, EventArgs.Empty);
		}
		
		private void RaiseAfterPopFromWorkspace()
		{
			AfterPopFromWorkspace?.Invoke(this, EventArgs.Empty);
		}


	}
}
