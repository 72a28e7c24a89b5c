/*
 * Lets IWorkspace callers push and pop views on a MAUI navigation page, wrapping views that are
 * not pages in a NativeContentPage. Pushes and pops hide the keyboard, update each view model's
 * CurrentWorkspace and raise before, after and ViewsChanged events. A pop asks the top view model
 * for permission first, and clearing asks from the top down.
 */
namespace JalneTia
{
  [Obsolete("Temporary till we migrated all of the views to .Net Maui views")]
  public class WorkspaceFacade : MauiWorkspace, IWorkspace
  {
    public event Func<Task>? FinaliseCurrentView;
    public event EventHandler? ViewsChanged;
    public event EventHandler? BeforePushView;
    public event EventHandler? AfterPushView;
    public event EventHandler? BeforePopView;
    public event EventHandler? AfterPopView;
    public ITabbedViewModel? TabbedViewModel {get; set;}
    /// <summary>
    /// Rebuilt from the navigation stack on every access, so an array taken earlier goes stale
    /// after a push or pop.
    /// </summary>
    public IView[] Views => PageCollection.OfType<IView>().ToArray();
    public IView? CurrentView => Views.LastOrDefault();
    public IMasterDetailWorkspaceContainer? WorkspaceContainerView {get; set;}
    public bool IsRestoredWorkspace {get; set;}

    public WorkspaceFacade() => SetDefaultStyling();
    /// <summary>
    /// A view given at construction becomes the root, and its view model, if any, is bound to this
    /// workspace and shown.
    /// </summary>
    public WorkspaceFacade(Page page) : base(page)
    {
      if(page is not IView view)
      {
        return;
      }

      if(view.ViewModel != null)
      {
        view.ViewModel.CurrentWorkspace = this;
        view.ViewModel.Workspace = this;
        view.ViewModel.ShowView();
      }

      SetDefaultStyling();
    }



    private void SetDefaultStyling() => BarTextColor = Colors.Black;

    /// <summary>
    /// Callers cannot await this or catch its exceptions; use PushViewAsync for that.
    /// </summary>
    public virtual async void PushView(IView view, TransitionAnimation animation) => await PushViewAsync(view, animation);


    public virtual async Task PushViewAsync(IView view, TransitionAnimation animation)
    {
      if(Views.Contains(view))
      {
        throw new Exception("Cannot push view on to workspace because it's already on the workspace");
      }

      RaiseBeforePushView();
      IView viewToPush;
      if (view is MauiView)
      {
        viewToPush = view;
      }
      else if (view is not Page)
      {
        viewToPush = new NativeContentPage(view);
      }
      else
      {
        viewToPush = view;
      }

      if(Parent is not IFlyoutView || Views.Length > 1) //When on iPad, the master view is one of this workspace's views, so check that there's at least one more view.
      {
        AppContext.GetService<IKeyboardService>().HideKeyboard();
      }

      // Calls the base bool overload, so Slide animates and any other animation value pushes
      // without animation.
      await PushViewAsync(viewToPush, animation == TransitionAnimation.Slide);
      // The passed view's model is updated, not the wrapper's, so wrapped native views still get
      // ShowView and the workspace.
      view.ViewModel.ShowView();
      view.ViewModel.CurrentWorkspace = this;
      RaiseAfterPushView();
      RaiseViewsChanged();
    }

    public virtual bool PopView(object requestor, TransitionAnimation animation)
    {
      var view = Views.LastOrDefault();
      if(view == null)
      {
        throw new Exception("There is no view to pop from this workspace");
      }

      // A refused dismissal leaves the stack alone and returns false, but still raises
      // ViewsChanged.
      if(!view.ViewModel.DismissViewRequested(requestor))
      {
        RaiseViewsChanged();
        return false;
      }

      // The pop is queued to the main thread, so true means it was accepted, not finished.
      MainThread.BeginInvokeOnMainThread(async() =>
      {
        await DoPopViewAsync(view, animation);
      });

      return true;
    }

    public virtual async Task<bool> PopViewAsync(object requestor, TransitionAnimation animation)
    {
      if(!Views.Any())
      {
        throw new Exception("There is no view to pop from this workspace");
      }

      var view = Views.Last();
      if(!await view.ViewModel.DismissViewRequestedAsync(requestor))
      {
        RaiseViewsChanged();
        return false;
      }

      await DoPopViewAsync(view, animation);
      return true;
    }

    public async Task DoPopViewAsync(IView view, TransitionAnimation animation)
    {
      RaiseBeforePopView();
      if(Parent is not IFlyoutView || Views.Length > 2) //Check that there's at least 2 views because when on an iPad, if we're on the first view of our workspace the master workspce is the workspace containing the second view
      {
        AppContext.GetService<IKeyboardService>().HideKeyboard();
      }

      // Removes the top page whatever view was passed, so callers pass the top view, and
      // ClearViews passes them top-down.
      await PopViewAsync(animation == TransitionAnimation.Slide);
      view.ViewModel.RaiseViewDismissed();
      view.ViewModel.CurrentWorkspace = null;
      view.Dispose();
      RaiseAfterPopView();
      RaiseViewsChanged();
    }

    public bool ClearViews(object requestor)
    {
      // Dismissal is requested top-down first; the accepted views are then popped in order on the main thread.
      var views = Views;
      var accepted = new List<IView>();
      // Stops at the first refusal: with three views and the middle one refusing, only the top one
      // pops and false is returned.
      for(var i = views.Length - 1; i >= 0; i--)
      {
        if(!views[i].ViewModel.DismissViewRequested(requestor))
        {
          RaiseViewsChanged();
          break;
        }

        accepted.Add(views[i]);
      }

      MainThread.BeginInvokeOnMainThread(async() =>
      {
        foreach(var view in accepted)
        {
          await DoPopViewAsync(view, TransitionAnimation.None);
        }
      });

      return accepted.Count == views.Length;
    }

    /// <summary>
    /// True only if every view model can be dismissed; an empty workspace gives true.
    /// </summary>
    public bool CanClearViews() => Views.All(view => view.ViewModel.CanDismissView());

    public bool IsPopoverChild() => false;

    private void RaiseViewsChanged() => ViewsChanged?.Invoke(this, EventArgs.Empty);

    private void RaiseBeforePushView() => BeforePushView?.Invoke(this, EventArgs.Empty);

    private void RaiseAfterPushView() => AfterPushView?.Invoke(this, EventArgs.Empty);

    private void RaiseBeforePopView() => BeforePopView?.Invoke(this, EventArgs.Empty);

    private void RaiseAfterPopView() => AfterPopView?.Invoke(this, EventArgs.Empty);

    public async Task TriggerFinaliseCurrentView()
    {
      if(FinaliseCurrentView != null)
      {
        await FinaliseCurrentView();
      }
    }

    public async Task PushAndClearBackstackAsync(IView view, TransitionAnimation animation)
    {
      // Taken before the push so the new view is not cleared.
      var pagesToClear = Views.Where(v => v != view).ToArray();
      await PushViewAsync(view, animation);
      foreach(var viewToClear in pagesToClear)
      {
        if(Navigation.NavigationStack.All(p => p != viewToClear))
        {
          continue;
        }

        if(viewToClear is Page page)
        {
          RaiseBeforePopView();
          // Clears Workspace, not CurrentWorkspace, and removes the page without animation or
          // keyboard hiding.
          viewToClear.ViewModel.Workspace = null;
          Navigation.RemovePage(page);
          viewToClear.ViewModel.RaiseViewDismissed();
          viewToClear.Dispose();
          RaiseAfterPopView();
          RaiseViewsChanged();
        }
      }
    }
  }
}
