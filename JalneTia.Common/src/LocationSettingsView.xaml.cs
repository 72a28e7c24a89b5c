/*
 * Closes the location settings page through its view model, from both a bindable close command and
 * the back button.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

public partial class LocationSettingsView
{
    private ICommand _closeCommand;
    public ICommand CloseCommand => _closeCommand ??= new RelayCommand(DismissView);

    public LocationSettingsView(LocationSettingsViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();
    }
    
    protected override bool OnBackButtonPressed()
    {
        DismissView();
        // Returning true stops the default back navigation, so the page is closed only by the view
        // model.
        return true;
    }

    private void DismissView()
    {
        ViewModel?.CloseView(TransitionAnimation.Slide);
    }
}
