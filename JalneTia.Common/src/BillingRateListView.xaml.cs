/*
 * A MAUI page that shows billing rates bound to its view model, passes a tapped work type to the
 * view model for editing, and sends both the on-screen and the hardware back button to the view
 * model's dismissal.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Graphics.Text;
using Microsoft.Maui.Layouts;
using JalneTia.Common.Pages.Common.Controls.Modern.CellViews;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class BillingRateListView : MauiView<BillingRateListViewModel>
{
    public ICommand GoToBillingRateDetailCommand
    {
        // The command is built on first read and then cached, so every binding gets the same
        // instance.
        get { return _goToBillingRateDetailCommand ?? (_goToBillingRateDetailCommand = new AsyncRelayCommand<WorkTypeEntity>(ExecuteAsync)); }
    }

    private ICommand _goToBillingRateDetailCommand;

    public BillingRateListView(BillingRateListViewModel viewModel) : base(viewModel)
    {
        // Set before InitializeComponent so the bindings it creates already see the view model.
        BindingContext = viewModel;
        InitializeComponent();
    }

    private async Task ExecuteAsync(WorkTypeEntity workType)
    {
        await ViewModel.EditBillingRate(workType);
    }

    public void OnBackButtonTapped(object sender, EventArgs e)
    {
        ViewModel?.DismissView();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView();
        // Returning true marks the press as handled, so the platform's default back navigation
        // does not also run.
        return true;
    }
}
