/*
 * Forwards list taps and back actions to the view model: tapped job-location selections go to
 * OnItemTapped, and both back paths call DismissView.
 */
using ListView = Microsoft.Maui.Controls.ListView;

namespace JalneTia;

public partial class SelectJobAddressView : MauiView<SelectJobAddressViewModel>
{
    public SelectJobAddressView(SelectJobAddressViewModel viewModel) : base(viewModel)
    {
        // Set before InitializeComponent so bindings created there resolve against the view model
        // at once.
        BindingContext = viewModel;

        InitializeComponent();
    }

    public void ItemTapped(object sender, ItemTappedEventArgs e)
    {
        // Tapped items of any other type are ignored.
        if (e.Item is not ItemSelection<JobLocation> jobLocationSelection)
        {
            return;
        }

        ViewModel.OnItemTapped(jobLocationSelection);
    }

    public void OnBackButtonTapped(object sender, EventArgs e)
    {
        ViewModel?.DismissView();
    }

    protected override bool OnBackButtonPressed()
    {
        this.ViewModel?.DismissView();
        // Returning true marks the press as handled, so the platform skips its own back navigation
        // and dismissal is left to the view model.
        return true;
    }
}
