/*
 * Code-behind for a MAUI page that passes each button event and the hardware back button on to the
 * view model, which dismisses the page, offers email or call options, or disconnects.
 */
using JalneTia.Common.Pages.Common.Controls.Modern.CellViews;

namespace JalneTia;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ConnectionDetailView : MauiView<ConnectionDetailViewModel>
{
    public ConnectionDetailView(ConnectionDetailViewModel viewModel) : base(viewModel)
    {
        // Set before InitializeComponent so the XAML bindings find the view model when they are
        // created.
        BindingContext = viewModel;

        InitializeComponent();
    }

    public void DoneButtonPressed(object sender, EventArgs e)
    {
        ViewModel.DismissView();
    }
    
    public void EmailActionButton_Clicked(object sender, EventArgs e)
    {
        ViewModel.ShowEmailOptions();
    }

    public void CallActionButton_Clicked(object sender, EventArgs e)
    {
        ViewModel.ShowCallingOptions();
    }
   
    public async void Disconnect_Clicked(object sender, EventArgs e)
    {
        await ViewModel.Disconnect();
    }
    
    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView();
        // Returning true marks the back press as handled, so MAUI skips its default pop and
        // DismissView alone closes the page.
        return true; 
    }
}
