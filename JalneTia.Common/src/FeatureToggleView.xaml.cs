/*
 * Hosts feature toggle editing; Save stores changes and closes, Reset calls ResetToAccount and
 * stays open, and back closes without saving, always by popping through the view model.
 */
using System;
using Microsoft.Maui.Controls;

namespace JalneTia;

public partial class FeatureToggleView : MauiView<FeatureToggleViewModel>
{
    public FeatureToggleView(FeatureToggleViewModel viewModel) : base(viewModel) {
        BindingContext = viewModel;
        InitializeComponent();
    }

    public void BackButtonClicked(object sender, EventArgs e) {
        DismissView();
    }

    protected override bool OnBackButtonPressed() {
        DismissView();
        // Returning true marks the hardware back press as handled, so the default navigation
        // doesn't pop the page a second time.
        return true;
    }

    public void SaveButtonClicked(object sender, EventArgs e) {
        // Save runs before dismissal so the changes are stored before the view leaves.
        ViewModel.Save();
        DismissView();
    }

    private void DismissView() {
        ViewModel.PopViewFromWorkspace(TransitionAnimation.Slide);
    }

    public void ResetButtonClicked(object sender, EventArgs e) {
        ViewModel.ResetToAccount();
    }
}
