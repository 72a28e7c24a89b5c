using JalneTia.Common.Pages.Common.Controls.Modern.CellViews;

namespace JalneTia;

/// <summary>
/// View for the Job Service Report Overview.
/// </summary>
public partial class 
    JobServiceReportOverviewView : MauiView<JobServiceReportOverviewViewModel>
{
    public virtual bool ShouldResizeOnKeyboardVisibilityChanged => false;

    public JobServiceReportOverviewView(
        JobServiceReportOverviewViewModel viewModel
        ) : base(viewModel)
    {
        // The view model's report is both the validation target and the binding source's
        // JobServiceReport, so the edits the XAML makes are the ones validated.
        ObjectToValidate = ViewModel.JobServiceReport;
        BindingContext = ViewModel;
        // BindingContext is set before InitializeComponent, so the XAML bindings resolve against
        // the view model as soon as they are created.
        InitializeComponent();
    }

    public void NavBarTapped(object sender, EventArgs e)
    {
        ListView.ScrollTo(0, ScrollToPosition.MakeVisible, true);
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        ViewModel.Cancel();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.Cancel();
        // Returning true stops the platform from popping the page; leaving the page is up to
        // Cancel, as with the toolbar Cancel button.
        return true;
    }

    public void Email(object sender, EventArgs e)
    {
        ViewModel.Email(false);
    }

    public void Approve(object sender, EventArgs e)
    {
        ViewModel.Approve();
    }

    public void Save(object sender, EventArgs e)
    {
        ViewModel.Save();
    }

    public void Preview(object sender, EventArgs e)
    {
        ViewModel.Preview();
    }

    public void ShowOptions(object sender, EventArgs e)
    {
        ViewModel.ShowOptions();
    }

    public void ShowResponseOptions(object sender, EventArgs e)
    {
        ViewModel.ShowResponseOptions();
    }

    protected override void OnAppearing()
    {
        if (ViewModel.Tracker is not null)
        {
            // Each time the page appears, reordering is switched off and the section list
            // reloaded, so returning from a section shows current counts.
            ViewModel.Tracker.EditMode = false;
            ViewModel.Tracker.RefreshTracker();
        }
        base.OnAppearing();
    }

    /// <summary>
    /// Event handler for when an item is tapped in the report section list.
    /// </summary>
    /// <param name="sender">Object that triggered this event.</param>
    /// <param name="e">Event arguments.</param>
    public void OnItemTapped(object sender, ItemTappedEventArgs e)
    {
        var tappedView = sender as ListView;
        // Clearing the selection lets the same row be tapped again and keeps it from staying
        // highlighted.
        if (tappedView is not null)
            tappedView.SelectedItem = null;

        var editMode = ViewModel.Tracker is not null && ViewModel.Tracker.EditMode;
        // While sections are being reordered, taps do nothing so that dragging does not open a
        // section.
        if (e.Item is not JobServiceReportOverviewSectionItem section || editMode)
            return;

        ViewModel.NavigateToSection(section.Type);
    }

    /// <summary>
    /// Event handler for when the "Sign Report" button is tapped.
    /// </summary>
    /// <param name="sender">Object that triggered this event.</param>
    /// <param name="eventArgs">Event arguments.</param>
    public async void OnSignReportButtonClicked(object sender, EventArgs eventArgs)
    {
        // async void is the only form an event handler can take, so exceptions thrown by
        // SignReport are not returned to the caller.
        await ViewModel.SignReport();
    }

    /// <summary>
    /// Event handler for when the "View Activity Log" button is tapped.
    /// </summary>
    /// <param name="sender">Object that triggered this event.</param>
    /// <param name="eventArgs">Event arguments.</param>
    public void OnViewActivityLogButtonClicked(
        object sender, 
        EventArgs eventArgs
        )
    {
        ViewModel.NavigateToActivityLogView();
    }
}
