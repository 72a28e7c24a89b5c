/*
 * Stack of views shown one at a time, where only the top view is attached as content. Pushing or
 * popping swaps that content and refreshes the status bar colour. Pushes reject a view already on
 * the stack. Pops ask the top ViewModel for consent and, once given, dismiss and dispose the view
 * and show the one exposed beneath. Before and after events surround each push and pop, and
 * ViewsChanged fires after each completed change and after a refused pop. The async members
 * complete synchronously, and RemoveViewFromStack takes a view out of the middle of the stack
 * while keeping the order of those above it.
 */
using System.Threading.Tasks;
using AndroidX.Fragment.App;
using Android.Content;
using Android.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;
using Exception = System.Exception;

namespace JalneTia
{
	public class MonoDroidWorkspace : ContentHolder, IWorkspace
	{
		private FragmentManager _fragmentManager = null;

		/// <summary>
		/// A Stack enumerates top-first, so the reversal gives bottom-to-top order with the top
		/// view last. A new array is built on every read.
		/// </summary>
		public IView[] Views => _views.Reverse().ToArray();

		IView[] IWorkspace.Views => Views;

		public IView CurrentView
		{
			get
			{
				var views = Views;
				// An empty stack gives null, which ClearViews and PopView rely on to detect the
				// end.
				if (views.Length == 0)
				{
					return null;
				}

				return views[views.Length - 1];
			}
		}

		public event Func<Task> FinaliseCurrentView;

		IView IWorkspace.CurrentView => CurrentView;

		public event EventHandler ViewsChanged;
		public event EventHandler BeforePushView;
		public event EventHandler AfterPushView;
		public event EventHandler BeforePopView;
		public event EventHandler AfterPopView;

		public FragmentManager FragmentManager 
		{
			get => _fragmentManager;
			set { _fragmentManager = value; }
		}

		public IMasterDetailWorkspaceContainer WorkspaceContainerView {get;set;}

		public bool IsRestoredWorkspace { get; set; }

		public ITabbedViewModel TabbedViewModel { get; set; }

		private Stack<IView> _views = new Stack<IView>();

		public MonoDroidWorkspace(Context context)
			: base(context)
		{
			Initialize();
		}

		public MonoDroidWorkspace(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		protected MonoDroidWorkspace(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			Initialize();
		}

		private void Initialize()
		{
		}

		public void PushView(IView view, TransitionAnimation animation)
		{
			// The check comes before any event is raised, so a duplicate push changes nothing.
			if (_views.Contains(view))
			{
				throw new Exception("Cannot push view on to workspace because it's already on the workspace");
			}

			RaiseBeforePushView();
			DoPushView(view, animation);
			// ShowView runs once the view is content and on the stack, and CurrentWorkspace is set
			// after it.
			view.ViewModel.ShowView();
			view.ViewModel.CurrentWorkspace = this;
			RaiseAfterPushView();
			RaiseViewsChanged();
		}

		public bool PopView(object requestor, TransitionAnimation animation)
		{
			if (_views.Count == 0)
			{  
				throw new Exception("There is no view to pop from this workspace");
			}

			var viewToDismiss = _views.Peek();
			// On refusal the stack and content are untouched, yet ViewsChanged still fires.
			if (!viewToDismiss.ViewModel.DismissViewRequested(requestor))
			{
				RaiseViewsChanged();
				return false;
			}

			RaiseBeforePopView();
			DoPopView(animation);
			// The dismissed event is raised, then the workspace link is cleared, and only then is
			// the view disposed.
			viewToDismiss.ViewModel.RaiseViewDismissed();
			viewToDismiss.ViewModel.CurrentWorkspace = null;
			ServiceManager.UserInterfaceService.DisposeView(viewToDismiss);

			RaiseAfterPopView();

			// After the pop, the newly exposed view is shown again. Only native views are pushed
			// here (DoPushView), so there is no Forms view to restore.
			var nextView = CurrentView;
			// For example, with A below B, popping B disposes B and then shows A's ViewModel
			// again; after the last view is popped nextView is null.
			nextView?.ViewModel.ShowView();
			RaiseViewsChanged();

			return true;
		}

		public bool ClearViews(object requestor)
		{
			// Pops from the top with no animation until the stack is empty. It stops at the first
			// refusal, leaving that view and all below it, while the views already popped stay
			// removed.
			while (CurrentView != null)
			{
				if (!PopView(requestor, TransitionAnimation.None))
				{
					return false;
				}
			}

			return true;
		}

		public bool CanClearViews()
		{
			// Asks every view without popping any, so unlike ClearViews it changes nothing.
			foreach (var view in Views)
			{
				if (!view.ViewModel.CanDismissView())
				{
					return false;
				}
			}

			return true;
		}
		
		/// <summary>
		/// Popovers are shown as modal pages on this platform (MonoDroidUserInterfaceService.PresentPopover),
		/// so a native workspace never sits inside a popover view.
		/// </summary>
		public bool IsPopoverChild()
		{
			return false;
		}

		private void DoPushView(IView view, TransitionAnimation animation)
		{
			this.ClearCurrentFocus();

			// The cast throws for any IView that isn't a MonoDroidView.
			View viewAsView = (MonoDroidView)view;
			// An Android view can have only one parent, so it is detached from any previous parent
			// before being set as content.
			viewAsView.RemoveFromParent();
			viewAsView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
			SetContentView(viewAsView);
			_views.Push(view);

			ReloadStatusBar(viewAsView);
		}

		private void DoPopView(TransitionAnimation animation)
		{
			this.ClearCurrentFocus();

			// The content is cleared before the pop, and then the new top view, if any, is
			// attached as content.
			ClearContentView();
			var viewToRemove = _views.Pop();

			if (CurrentView is View currentViewAsView)
			{
				currentViewAsView.RemoveFromParent();
				currentViewAsView.LayoutParameters = new LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
				SetContentView(currentViewAsView);
				ReloadStatusBar(currentViewAsView);
			}
		}

		private void ReloadStatusBar(View currentView)
		{
			((MonoDroidUserInterfaceService)ServiceManager.Current.UserInterfaceService).SetStatusBarColor(MainActivity.Instance, MainActivity.Instance.Window, currentView, false);
		}

		private void RaiseViewsChanged()
		{
			ViewsChanged?.Invoke(this, EventArgs.Empty);
		}

		private void RaiseBeforePushView()
		{
			BeforePushView?.Invoke(this, EventArgs.Empty);
		}

		private void RaiseAfterPushView()
		{
			AfterPushView?.Invoke(this, EventArgs.Empty);
		}

		private void RaiseBeforePopView()
		{
			BeforePopView?.Invoke(this, EventArgs.Empty);
		}

		private void RaiseAfterPopView()
		{
			AfterPopView?.Invoke(this, EventArgs.Empty);
		}

		public static MonoDroidWorkspace FindParentWorkspace(View view)
		{
			// The walk starts at the view's parent, so the view itself is never returned, and the
			// exception is thrown once the root is reached without a workspace.
			var parent = view.Parent;
			while (true)
			{
				if (parent is MonoDroidWorkspace monoDroidWorkspace)
				{
					return monoDroidWorkspace;
				}

				if (parent.Parent == null)
				{
					break;
				}

				parent = parent.Parent;
			}

			throw new Exception("Cannot find Workspace in view tree");
		}

		public Task PushViewAsync(IView view, TransitionAnimation animation)
		{
			PushView(view, animation);
			return Task.CompletedTask;
		}

		public Task<bool> PopViewAsync(object requestor, TransitionAnimation animation)
		{
			return Task.FromResult(PopView(requestor, animation));
		}

		public async Task TriggerFinaliseCurrentView()
		{
			if (FinaliseCurrentView != null)
			{
				// Invoking a multicast Func<Task> runs every handler but returns only the last
				// handler's task, so only that one is awaited.
				await FinaliseCurrentView();
			}
		}

		public void RemoveViewFromStack(IView view)
		{
			// Returns quietly when the view isn't on the stack or isn't a MonoDroidView; unlike
			// PopView, no events, dismissal or disposal happen here.
			if (_views.Contains(view) == false)
				return;

			if (view as MonoDroidView == null)
				return;

			if (_views.Peek() == view)
			{
				// A top view goes through DoPopView, which also sets the view below as content.
				DoPopView(TransitionAnimation.None);
				return;
			}
			else
			{
				// Views above the target are popped into viewsAbove, whose enumeration order pushes
				// them back in their original order.
				var viewsAbove = new Stack<IView>();

				// Trace with the stack top-first as A, B, T, C: A and B are popped into
				// viewsAbove, T is popped and dropped, and viewsAbove then yields B and A. They
				// are pushed back in that order, leaving A, B, C with the content unchanged.
				while (_views.TryPop(out var poppedView))
				{
					if (poppedView == view)
					{
						break;
					}

					viewsAbove.Push(poppedView);
				}

				foreach (var itemToBeReplaced in viewsAbove)
				{
					_views.Push(itemToBeReplaced);
				}
			}
		}
	}
}
