/*
 * Shows a forms view full-screen in an AndroidX DialogFragment. The constructor gives the view's
 * view model a new workspace on MainActivity.Instance, and OnCreateView pushes the view into it.
 * Dismiss hides the keyboard, pops every workspace view and unlinks the workspace. A dismiss
 * requested after state is saved is deferred through _shouldDismiss until the next OnResume.
 * FormsPageContainer lays a single Forms renderer out to fill its own bounds.
 */
using Android.OS;
using Android.Views;
using AndroidX.Fragment.App;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using FM = Android.Views.InputMethods.InputMethodManager;
using View = Android.Views.View;

namespace JalneTia
{
	public class FormsDialogFragment : DialogFragment
	{
		private bool _shouldDismiss;
		private Android.App.Dialog _dialog;
		MonoDroidFormsView _droidFormsView;
		MonoDroidWorkspace _droidWorkspace;

		/// <summary>
		/// With this constructor both fields stay null, so OnCreateView inflates the null layout
		/// and OnResume dismisses at once.
		/// </summary>
		public FormsDialogFragment() { }

		public FormsDialogFragment(MonoDroidFormsView droidFormsView)
		{
			Initialize(droidFormsView);
		}

		private void Initialize(MonoDroidFormsView droidFormsView)
		{
			this._droidFormsView = droidFormsView;
			_droidWorkspace = CreateWorkspaceForView(droidFormsView);
		}

		private MonoDroidWorkspace CreateWorkspaceForView(MonoDroidView monoDroidView)
		{
			if (monoDroidView == null)
			{
				return null;
			}
			var workspace = new MonoDroidWorkspace(MainActivity.Instance);
			monoDroidView.ViewModel.Workspace = workspace;
			workspace.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			return workspace;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = null;

			if (_droidWorkspace == null || _droidFormsView == null) // no view pushed set to null view
			{
				view = inflater.Inflate(Resource.Layout.dialog_fragment_null_view, container, false);
				view.SetFitsSystemWindows(true);
			}
			else
			{
				_droidWorkspace.PushView(_droidFormsView, TransitionAnimation.Grow);
				view = _droidWorkspace;
			}

			_droidFormsView?.InsertFragmentForWorkspace(ChildFragmentManager);
			return view;
		}

		public override void OnResume()
		{
			base.OnResume();
			if (_shouldDismiss || _droidFormsView == null) // no view was pushed, dismiss the fragment
			{
				_shouldDismiss = false;
				Dismiss();
			}
		}

		public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			// AdjustResize makes the window's layout shrink when the soft keyboard opens.
			_dialog = new Android.App.Dialog(MainActivity.Instance, Android.Resource.Style.ThemeBlackNoTitleBar);
			_dialog.Window.SetSoftInputMode(SoftInput.AdjustResize);
			return _dialog;
		}

		public void DetachFragment() => _droidFormsView?.DetachFragment(ChildFragmentManager);

		public override void Dismiss()
		{
			// Dismissing after state is saved would need a fragment transaction at that point, so
			// the flag defers it to OnResume.
			if (IsStateSaved || IsDetached)
			{
				_shouldDismiss = true;
				return;
			}

			// HideKeyboard reads this.View and its window token, so it runs before the views are
			// cleared and the fragment is removed.
			HideKeyboard();
			ClearViews();
			base.Dismiss();
		}

		private void ClearViews()
		{
			var ws = _droidFormsView?.ViewModel?.Workspace;
			// Only a non-empty IView[] is popped; the workspace is then unlinked from the view
			// model even when nothing was popped.
			if (ws?.Views is IView[] views && views.Any())
			{
				foreach (var view in views)
				{
					view.ViewModel.PopViewFromWorkspace();
				}
			}
			if (ws != null)
			{
				_droidFormsView.ViewModel.Workspace = null;
			}
		}

		public void HideKeyboard()
		{
			var inputManager = (FM)this.View.Context.GetSystemService(Android.Content.Context.InputMethodService);
			if (!inputManager.IsActive)
			{
				return;
			}
			inputManager.HideSoftInputFromWindow(this.View.WindowToken, 0);
		}

		public override int Show(FragmentTransaction transaction, string tag)
		{
			transaction.Add(this, tag);
			// CommitAllowingStateLoss lets Show go ahead even after the host activity has saved
			// its state.
			return transaction.CommitAllowingStateLoss();
		}
	}

	class FormsPageContainer : ViewGroup
	{
		public FormsPageContainer(Android.Content.Context context, IVisualElementRenderer child) : base(context)
		{
			AddView(child.View);
			Child = child;
		}

		public IVisualElementRenderer Child { get; set; }

		protected FormsPageContainer(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			// FromPixels turns pixel bounds into Forms units, e.g. r - l of 1080 at density 3
			// gives 360, and the child is laid out from 0,0 to that size.
			var width = Context.FromPixels(r - l);
			var height = Context.FromPixels(b - t);

			Layout.LayoutChildIntoBoundingRegion(Child.Element, new Xamarin.Forms.Rectangle(0, 0, width, height));

			Child.UpdateLayout();
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			Child.View.Measure(widthMeasureSpec, heightMeasureSpec);

			SetMeasuredDimension(Child.View.MeasuredWidth, Child.View.MeasuredHeight);
			RequestLayout();
		}
	}
}
