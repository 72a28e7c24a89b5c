
/*
 * Main page that serves as the app's workspace, returning itself as Workspace. It binds to the
 * given view model, which receives this page as its View, and hides the navigation bar.
 */
namespace JalneTia;

public partial class MainFormsView : MonoFormsWorkspaceFacade, IView, IDisposable, IBind, IUnbind, IWorkspaceContainer
{
    public IWorkspace Workspace => this;
    public ViewModel ViewModel { get; }
    public bool IsDisposed { get; private set; }

    public MainFormsView(MainFormsViewModel viewModel)
    {
        InitializeComponent();
        
        viewModel.View = this;
        ViewModel = viewModel;
        BindingContext = viewModel;

        NavigationPage.SetHasNavigationBar(this, false);
    }

    public void Bind(object item)
    {
    }

    public void Unbind()
    {
    }

    /// <summary>
    /// Only records disposal; later calls return early.
    /// </summary>
    public void Dispose()
    {
        if (IsDisposed)
        {
            return;
        }

        IsDisposed = true;
    }
}
