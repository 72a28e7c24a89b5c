
/*
 * Base for menu-style view models that can go back by dismissing a modal or popping the current
 * page through the page navigation service.
 */
namespace JalneTia;

public abstract class BaseMenuViewModel : ViewModel
{
    /// <summary>
    /// A null Workspace makes the comparison false, so only IsModal decides. Otherwise more than
    /// one view in the workspace also allows going back.
    /// </summary>
    public virtual bool CanGoBack => Workspace?.Views.Length > 1 || IsModal;

    private readonly IPageNavigationService _pageNavigationService;

    [Obsolete]
    protected BaseMenuViewModel(IWorkspace workspace) : base(workspace)
    {
        _pageNavigationService = AppContext.GetService<IPageNavigationService>();
    }

    /// <summary>
    /// Passes a null workspace to the base, so CanGoBack then rests on IsModal alone.
    /// </summary>
    protected BaseMenuViewModel(IPageNavigationService pageNavigationService) : base(null)
    {
        _pageNavigationService = pageNavigationService;
    }

    protected override void OnShowView()
    {
        base.OnShowView();
        // Raised on each show because the workspace's view count may have changed since the last
        // show.
        RaisePropertyChanged(nameof(CanGoBack));
    }

    /// <summary>
    /// Returns false and does nothing when going back is not allowed. A modal is dismissed; a
    /// pushed view is popped.
    /// </summary>
    public virtual bool NavigateBack()
    {
        if (!CanGoBack)
        {
            return false;
        }

        if (IsModal)
        {
            _pageNavigationService.DismissModal(this);
        }
        else
        {
            _pageNavigationService.NavigateBack(this);
        }

        return true;
    }
}
