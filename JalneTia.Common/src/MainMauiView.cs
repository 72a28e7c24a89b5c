/*
 * Root workspace view that serves as its own IWorkspace, links itself to the given view model and
 * hides the navigation bar; Dispose only records that it ran, and Bind and Unbind do nothing.
 */
#region

using JalneTia.Common;
using JalneTia.Common.Pages.Main;

#endregion

namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MainMauiView : WorkspaceFacade, IView, IDisposable, IBind, IUnbind, IWorkspaceContainer
{
    public MainMauiView(MainMauiViewModel viewModel)
    {
        InitializeComponent();

        // Manually set View and ViewModel
        viewModel.View = this;
        ViewModel = viewModel;

        BindingContext = viewModel;

        NavigationPage.SetHasNavigationBar(this, false);
    }

    public IWorkspace Workspace => this;
    public ViewModel ViewModel { get; }

    public bool IsDisposed { get; private set; }

    public void Bind(object item) { }

    public void Unbind() { }

    public void Dispose()
    {
        // Repeated calls return early and leave IsDisposed true.
        if (IsDisposed)
        {
            return;
        }

        IsDisposed = true;
    }
}
