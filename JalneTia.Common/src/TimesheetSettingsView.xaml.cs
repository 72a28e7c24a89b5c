/*
 * Page code-behind that binds the timesheet settings view model and hands the back button to that
 * view model to dismiss the page.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific;

namespace JalneTia;

public partial class TimesheetSettingsView : MauiView<TimesheetSettingsViewModel> {
	public TimesheetSettingsView(TimesheetSettingsViewModel viewModel) : base(viewModel) {
		BindingContext = viewModel;

		InitializeComponent();
	}

    protected override bool OnBackButtonPressed() {
        ViewModel.DismissView();

        // Returning true marks the back press as handled, so the default back navigation does not
        // also run.
        return true;
    }
}
