/*
 * Base for master-detail screens. InitializeView pushes the list view model's own view when that
 * workspace exists, is empty and was not restored. CanGoBack is re-raised on each show.
 */
namespace JalneTia;

public abstract class BaseMasterDetailViewModel : ViewModel, IMasterDetailViewModel
{
    /// <summary>
    /// True with two or more views stacked, or when modal; a null Workspace gives false unless
    /// modal.
    /// </summary>
    public virtual bool CanGoBack => Workspace?.Views.Length > 1 || IsModal;
    protected abstract ViewModel ListViewModel { get; }
    public abstract string Title { get; }

    protected BaseMasterDetailViewModel(IWorkspace workspace) : base(workspace)
    {
    }

    public virtual void InitializeView()
    {
        var viewModel = ListViewModel;
        var workspace = viewModel.Workspace;
        var views = workspace?.Views ?? Array.Empty<IView>();
        var isRestoredWorkspace = workspace?.IsRestoredWorkspace ?? false;

        if (workspace != null && !views.Any() && !isRestoredWorkspace)
        {
            viewModel.PushViewOnToWorkspace(TransitionAnimation.None);
        }
    }

    protected override void OnShowView()
    {
        base.OnShowView();

        RaisePropertyChanged(nameof(CanGoBack));
    }
}
