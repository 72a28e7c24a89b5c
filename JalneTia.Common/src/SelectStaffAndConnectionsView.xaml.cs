
namespace JalneTia;

public partial class SelectStaffAndConnectionsView : MauiView<SelectStaffAndConnectionsViewModel>
{
    /// <summary>
    /// The constructor for the view.
    /// </summary>
    /// <param name="viewModel"></param>
    public SelectStaffAndConnectionsView(SelectStaffAndConnectionsViewModel viewModel) : base(viewModel)
    {
        // Set the binding context of the view model.
        BindingContext = viewModel;

        // Initialize the components in the view.
        InitializeComponent();
    }

    /// <summary>
    /// Method to capture when the back button pressed on the navigation bar.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void NavigationBackButtonPressed(object? sender, EventArgs e)
    {
        // Dismiss the view.
        ViewModel?.DismissView();
    }

    /// <summary>
    /// Method to capture when the back button is pressed on the Android devices.
    /// </summary>
    /// <returns>
    /// True if the event is handled.
    /// </returns>
    protected override bool OnBackButtonPressed()
    {
        // Dismiss the view.
        ViewModel?.DismissView();

        // Return true.
        return true;
    }

    /// <summary>
    /// Method to toggle the selection of the items in the list view.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void ToggleSelection(object? sender, EventArgs e)
    {
        // The sender is the selectable staff view cell.
        var cell = (SelectableStaffViewCell)sender!;

        // Toggle the selection.
        cell.IsSelected = !cell.IsSelected;
    }

    /// <summary>
    /// Method to capture when the add button is pressed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void AddButtonPressed(object? sender, EventArgs e)
    {
        // Raise the add new event handler on the view model.
        ViewModel?.RaiseAddNew();
    }

    /// <summary>
    /// Method to capture when the done button is clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void OnDoneButtonClicked(object? sender, EventArgs e)
    {
        // Dismiss the view.
        ViewModel?.DismissView();
    }
}
