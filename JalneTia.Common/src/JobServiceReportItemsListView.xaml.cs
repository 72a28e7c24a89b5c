using System.Collections.Generic;

namespace JalneTia;

public partial class JobServiceReportItemsListView : MauiView<JobServiceReportItemsListViewModel>
{
    // Local class that holds information about each toggle shown in the list header.
    // Used to fill the header with the toggles we need.
    class ToggleInfo
    {
        public string Description { get; private set; }

        public string PropertyNameToBind { get; private set; }

        public string CanUpdatePropertyBinding { get; private set; }

        public ToggleInfo(string taskName, string propertyNameToBind)
        {
            Description = taskName;
            // nameof yields only the last member name, e.g. "ShowTaskName", so the path through
            // the view model is added here to give "JobServiceReport.ShowTaskName".
            PropertyNameToBind = "JobServiceReport." + propertyNameToBind;
            CanUpdatePropertyBinding = "JobServiceReport.CanUpdate";
        }
    }



    public JobServiceReportItemsListView(JobServiceReportItemsListViewModel viewModel) : base(viewModel)
    {
        // Pass the object to be validated to this page
        ObjectToValidate = ViewModel.JobServiceReport;
         
        // Bindings resolve against the view model, so it must be the context before the XAML is
        // built; paths such as "JobServiceReport.ShowTaskName" depend on it.
        BindingContext = ViewModel;
        InitializeComponent();
        // Runs after InitializeComponent because it fills VisibilityToggles, which exists only
        // once the XAML has loaded.
        InitializeView();
    }

    // This runs when the navigation bar is tapped. Scrolls the list view to the top.
    public void NavBarTapped(object sender, EventArgs e) 
    {
        ListView.ScrollTo(0, ScrollToPosition.MakeVisible, true);
    }

    // This runs when the back button on the nav bar is tapped. Navigates back to the appropriate section summary page
    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        ViewModel.Back();
    }

    // This runs when the back button on the phone is tapped. Navigates back to the appropriate section summary page
    protected override bool OnBackButtonPressed()
    {
        ViewModel.Back();
        // Returning true stops the platform's own back navigation, so only the view model decides
        // where to go.
        return true;
    }

    // Runs when the add button is tapped. Navigates to the appropriate Add Item page.
    public void OnAddButtonClicked(object sender, EventArgs e)
    {
        ViewModel.AddNewItem();
    }

    // Runs when a list item is tapped. Navigates to the appropriate edit page.
    public void OnItemTapped(object sender, ItemTappedEventArgs e)
    {
        var list = sender as ListView;

        if (list != null)
            list.SelectedItem = null;

        var listOn = ViewModel.EditMode;

        // While the list is in edit mode a tap is ignored, so reordering never opens the detail
        // page.
        if (e.Item is not IJobServiceReportItem item || listOn == true)
        {
            return;
        }

        ViewModel.NavigateToDetail(item);
    }

    // This runs when the view is opened up
    protected override void OnAppearing()
    {
        // The page always reopens out of edit mode, and the source is reloaded to pick up changes
        // made on a detail page.
        ViewModel.EditMode = false;
        ViewModel.RefreshSource();
        base.OnAppearing();
    }

    // Provide the toggles based on the section
    List<ToggleInfo> GetTogglesForSection()
    {
        var toggles = new List<ToggleInfo>();

        // A section type with no case gets an empty header with no switches.
        switch (this.ViewModel.SectionType)
        {
            case JobServiceReportSectionType.Tasks:
                toggles.Add(new ToggleInfo(@AppStrings.TaskName, nameof(JobServiceReportItemsListViewModel.JobServiceReport.ShowTaskName)));
                toggles.Add(new ToggleInfo(@AppStrings.Description, nameof(JobServiceReportItemsListViewModel.JobServiceReport.ShowTaskDescription)));
                // Staff switches appear only for businesses that are not sole traders.
                if (!this.ViewModel.IsSoleTrader)
                {
                    toggles.Add(new ToggleInfo(@AppStrings.Staff, nameof(JobServiceReportItemsListViewModel.JobServiceReport.ShowTaskStaffMember)));
                }
                break;
            case JobServiceReportSectionType.Timesheets:
                if (!this.ViewModel.IsSoleTrader)
                {
                    toggles.Add(new ToggleInfo(@AppStrings.Staff, nameof(JobServiceReportItemsListViewModel.JobServiceReport.ShowTimesheetStaffMember)));
                }
                toggles.Add(new ToggleInfo(@AppStrings.Note, nameof(JobServiceReportItemsListViewModel.JobServiceReport.ShowTimesheetNote)));
                break;
            case JobServiceReportSectionType.Costs:
                toggles.Add(new ToggleInfo(@AppStrings.Description, nameof(JobServiceReportItemsListViewModel.JobServiceReport.ShowCostDescription)));
                toggles.Add(new ToggleInfo(@AppStrings.Quantity, nameof(JobServiceReportItemsListViewModel.JobServiceReport.ShowCostQuantity)));
                break;
            case JobServiceReportSectionType.Notes:
                toggles.Add(new ToggleInfo(@AppStrings.Description, nameof(JobServiceReportItemsListViewModel.JobServiceReport.ShowNoteDescription)));
                toggles.Add(new ToggleInfo(@AppStrings.Attachments, nameof(JobServiceReportItemsListViewModel.JobServiceReport.ShowNoteThumbnail)));
                break;
        }

        return toggles;
    }

    // Puts the cells into the header
    void InitializeView()
    {
        var toggles = GetTogglesForSection();

        // Add each toggle item to the header
        foreach (var toggleInfo in toggles)
        {
            var booleanToggle = new ListSwitchCell();
            booleanToggle.TitleText = toggleInfo.Description;
            booleanToggle.HighlightDisabledView = false;
            booleanToggle.ShowToggleOnDisable = true;
            // TwoWay so flipping the switch writes the choice back to the report, not just shows
            // it.
            booleanToggle.SetBinding(ListSwitchCell.IsCellToggledProperty, new Microsoft.Maui.Controls.Binding(toggleInfo.PropertyNameToBind, Microsoft.Maui.Controls.BindingMode.TwoWay));
            // Every switch is enabled or disabled by the same flag, so a report that can't be
            // updated still shows its settings read-only.
            booleanToggle.SetBinding(ListSwitchCell.IsCellEnabledProperty, toggleInfo.CanUpdatePropertyBinding);
            VisibilityToggles.Children.Add(booleanToggle);
        }
    }
}
