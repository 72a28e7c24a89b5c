/*
 * Code-behind for a XAML settings view that binds to its view model and forwards back presses and
 * working-day tap events to it.
 */
using System;

namespace JalneTia;

public partial class SchedulerSettingsView : MauiView<SchedulerSettingsViewModel>
{
    public SchedulerSettingsView(SchedulerSettingsViewModel viewModel) : base(viewModel)
    {
        // The binding context is set before InitializeComponent so that the XAML bindings resolve
        // against the view model.
        BindingContext = viewModel;

        InitializeComponent();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView();
        return true;
    }

    public void OnWorkingDayStartTapped(object sender, EventArgs e)
    {
        ViewModel?.OnWorkingDayStartTapped();
    }

    public void OnWorkingDayEndTapped(object sender, EventArgs e)
    {
        ViewModel?.OnWorkingDayEndTapped();
    }
}
