namespace JalneTia;

public partial class DeliveryMethodsView : MauiView<DeliveryMethodsViewModel>
{
    public DeliveryMethodsView(DeliveryMethodsViewModel viewModel) : base(viewModel)
    {
        // BindingContext is set before InitializeComponent so the XAML bindings such as CanUpdate
        // and CustomerEmailModes resolve against the view model as the controls are created.
        BindingContext = ViewModel;
        InitializeComponent();
    }

    // Event Handlers
    /// <summary>
    /// Event handler for Cancel button click to cancel operation and navigate back
    /// </summary>
    public void CancelButtonClicked(object? sender, EventArgs e) =>
        ViewModel.PopViewFromWorkspace(TransitionAnimation.Slide);

    /// <summary>
    /// Event handler to save the delivery method changes
    /// </summary>
    public void SaveButtonClicked(object? sender, EventArgs e)
    {
        // Passes this view as the command parameter.
        ViewModel.SaveCommand.Execute(this);
    }

    // Overrides
    protected override bool OnBackButtonPressed()
    {
        ViewModel.PopViewFromWorkspace(TransitionAnimation.Slide);
        // Returning true stops the default back navigation, so the view leaves only through
        // PopViewFromWorkspace, as Cancel does.
        return true;
    }
}
