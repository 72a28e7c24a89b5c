/*
 * Presents the navigation page through the older workspace contract. The views are the IView pages
 * on the stack, and the current view is the top one. Every push or pop keeps the app's view model
 * stack in step and raises before, after and changed events. A pop first asks the top view model
 * whether it may be dismissed, and a refusal raises ViewsChanged and stops. A completed pop
 * notifies the view model, detaches it from the workspace and disposes the view.
 */
namespace JalneTia
{
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;
	using System.Linq;
	using Microsoft.Maui.ApplicationModel;
	using Microsoft.Maui.Controls;
	using Microsoft.Maui.Graphics;

	[Obsolete("Temporary till we migrated all of the views to .Net Maui views")]
	public class MonoFormsWorkspaceFacade : MonoFormsWorkspace, IWorkspace
	{
		public event Func<Task> FinaliseCurrentView;

		public event EventHandler ViewsChanged;
		public event EventHandler BeforePushView;
		public event EventHandler AfterPushView;
		public event EventHandler BeforePopView;
		public event EventHandler AfterPopView;

		public ITabbedViewModel TabbedViewModel { get; set; }

		/// <summary>
		/// Rebuilt on each access from a fresh copy of the stack, so pages that are not IView are
		/// left out and the last element is the top.
		/// </summary>
		public IView[] Views
		{
			get { return PageCollection.OfType<IView>().ToArray(); }
		}

		public IView CurrentView
		{
			get { return Views.LastOrDefault(); }
		}

		public IMasterDetailWorkspaceContainer WorkspaceContainerView { get; set; }
		public bool IsRestoredWorkspace { get; set; }

		public MonoFormsWorkspaceFacade()
		{
			SetDefaultStyling();
		}

		/// <summary>
		/// A page given here is wired to this workspace and shown at once. A page that is not an
		/// IView also skips the default styling.
		/// </summary>
		public MonoFormsWorkspaceFacade(Page page) : base(page)
		{
			if (page is not IView view) return;

			if (view.ViewModel != null)
			{
				view.ViewModel.CurrentWorkspace = this;
				view.ViewModel.Workspace = this;
				view.ViewModel.ShowView();
			}

			SetDefaultStyling();
		}

		void SetDefaultStyling()
		{
			BarTextColor = Colors.Black;
		}

		/// <summary>
		/// Callers cannot await this wrapper or observe its exceptions.
		/// </summary>
		public async virtual void PushView(IView view, TransitionAnimation animation)
		{
			await PushViewAsync(view, animation);
		}

		public virtual async Task PushViewAsync(IView view, TransitionAnimation animation)
		{
			// A duplicate push throws before any event is raised.
			if (Views.Contains(view))
				throw new Exception($"Cannot push view on to workspace because it's already on the workspace");

			RaiseBeforePushView();

			AppContext.Current.ViewModelStack.PushToViewModelStack(view.ViewModel);

			// The page pushed is the view itself when it is a page, and otherwise a
			// NativeContentPage wrapping it. Only Slide animates.
			var viewAsPage = view is MonoFormsView monoFormsView ? monoFormsView : view is Page page ? page : new NativeContentPage(view);

			AppContext.GetService<IKeyboardService>().HideKeyboard();
			await base.PushViewAsync((IView)viewAsPage, animation == TransitionAnimation.Slide);
			// ShowView and the workspace assignment happen only after the page is on the stack.
			view.ViewModel.ShowView();
			view.ViewModel.CurrentWorkspace = this;

			RaiseAfterPushView();
			RaiseViewsChanged();
		}

		/// <summary>
		/// Dismissal is checked synchronously, and the method returns true once the pop is queued
		/// on the main thread, before the page has left the stack. An empty workspace throws.
		/// </summary>
		public virtual bool PopView(object requestor, TransitionAnimation animation)
		{
			var viewOnTheTop = Views.LastOrDefault();

			if (viewOnTheTop == null)
				throw new Exception($"There is no view to pop from this workspace");

			if (viewOnTheTop.ViewModel.DismissViewRequested(requestor) == false)
			{
				RaiseViewsChanged();
				return false;
			}

			MainThread.BeginInvokeOnMainThread(async () => await DoPopViewAsync(viewOnTheTop, animation));

			return true;
		}

		/// <summary>
		/// The awaited counterpart: it asks through DismissViewRequestedAsync and returns only
		/// after the page is popped.
		/// </summary>
		public virtual async Task<bool> PopViewAsync(object requestor, TransitionAnimation animation)
		{
			if (!Views.Any())
				throw new Exception($"There is no view to pop from this workspace");

			var viewOnTheTop = Views.Last();

			if (!await viewOnTheTop.ViewModel.DismissViewRequestedAsync(requestor))
			{
				RaiseViewsChanged();
				return false;
			}

			await DoPopViewAsync(viewOnTheTop, animation);

			return true;
		}

		/// <summary>
		/// The navigation pop removes whichever page is on top, so view must be the top view for
		/// the model stack, events and disposal to match the page removed.
		/// </summary>
		public async Task DoPopViewAsync(IView view, TransitionAnimation animation)
		{
			RaiseBeforePopView();

			AppContext.Current.ViewModelStack.PopFromViewModelStack(view?.ViewModel);

			AppContext.GetService<IKeyboardService>().HideKeyboard();
			await PopViewAsync(animation == TransitionAnimation.Slide);
			view.ViewModel.RaiseViewDismissed();
			view.ViewModel.CurrentWorkspace = null;

			view.Dispose();

			RaiseAfterPopView();
			RaiseViewsChanged();
		}

		public bool ClearViews(object requestor)
		{
			// The views are captured up front, since a queued pop returns before the page leaves the
			// stack; approved views are then popped one after another, top first.
			var views = Views;
			var viewsToPop = new List<IView>();
			var dismissed = true;
			// Walks from top to bottom and stops at the first view that refuses. For example, with
			// views A, B and C where B refuses, only C is popped and false is returned.
			for (var i = views.Length - 1; i >= 0; i--)
			{
				var view = views[i];
				if (view.ViewModel.DismissViewRequested(requestor) == false)
				{
					RaiseViewsChanged();
					dismissed = false;
					break;
				}

				viewsToPop.Add(view);
			}

			// The pops run one after another on the main thread without animation, and each is
			// awaited before the next, so the top page removed each time matches the view in turn.
			if (viewsToPop.Count > 0)
			{
				MainThread.BeginInvokeOnMainThread(async () =>
				{
					foreach (var viewToPop in viewsToPop)
						await DoPopViewAsync(viewToPop, TransitionAnimation.None);
				});
			}

			return dismissed;
		}

		/// <summary>
		/// True only when every view could be dismissed, which includes an empty workspace.
		/// </summary>
		public bool CanClearViews()
		{
			return Views.All(view => view.ViewModel.CanDismissView());
		}

		public bool IsPopoverChild()
		{
			return false;
		}

		void RaiseViewsChanged()
		{
			ViewsChanged?.Invoke(this, EventArgs.Empty);
		}

		void RaiseBeforePushView()
		{
			BeforePushView?.Invoke(this, EventArgs.Empty);
		}

		void RaiseAfterPushView()
		{
			AfterPushView?.Invoke(this, EventArgs.Empty);
		}

		void RaiseBeforePopView()
		{
			BeforePopView?.Invoke(this, EventArgs.Empty);
		}

		void RaiseAfterPopView()
		{
			AfterPopView?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Does nothing when no handler is attached. With several handlers, invoking the delegate
		/// awaits only the task returned by the last one.
		/// </summary>
		public async Task TriggerFinaliseCurrentView()
		{
			if (FinaliseCurrentView == null) return;

			await FinaliseCurrentView();
		}

		/// <summary>
		/// Pushes the new view first, then removes every other view still on the navigation stack
		/// directly. These removals do not ask the view models for dismissal and do not touch the
		/// view model stack, and each one raises the before, after and changed events.
		/// </summary>
		public async Task PushAndClearBackstackAsync(IView view, TransitionAnimation animation)
		{
			var pagesToClear = Views.Where(v => v != view).ToArray();
			await PushViewAsync(view, animation);
			foreach (var viewToClear in pagesToClear)
			{
				// The condition is true when the view is still on the stack; views already gone,
				// and any that are not pages, are skipped.
				if (!Navigation.NavigationStack.All(p => p != viewToClear) && viewToClear is Page pageToPop)
				{
					RaiseBeforePopView();

					viewToClear.ViewModel.Workspace = null;
					this.Navigation.RemovePage(pageToPop);
					viewToClear.ViewModel.RaiseViewDismissed();
					viewToClear.Dispose();

					RaiseAfterPopView();
					RaiseViewsChanged();
				}
			}
		}
	}
}
