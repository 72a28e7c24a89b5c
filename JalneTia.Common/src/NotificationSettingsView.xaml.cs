using System.Windows.Input;

using CommunityToolkit.Mvvm.Input;

namespace JalneTia;

/// <summary>
/// Settings view
/// </summary>
public partial class NotificationSettingsView : MauiView<NotificationSettingsViewModel>
{
    // Private Properties
    private ICommand _closeCommand;

    // Public Properties
    /// <summary>
    /// Gets the CloseCommand property.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new RelayCommand(DismissView);

    /// <summary>
    /// Initializes a new instance of the <see cref="NotificationSettingsView"/> class.
    /// </summary>
    public NotificationSettingsView(NotificationSettingsViewModel viewModel) : base(viewModel)
    {
        // The binding context is set before InitializeComponent, so the compiled bindings in the
        // markup resolve against this view model as soon as they are built.
        BindingContext = viewModel;
        InitializeComponent();
        // This has to run after InitializeComponent, since the named switch cells are null until
        // the markup is loaded.
        SetupAbleToUpdate();
    }

    private void SetupAbleToUpdate()
    {
        // This is read only once, here, so the switches do not follow later changes to the edit
        // permission.
        var isPermissionGranted = ViewModel.AbleToUpdateDetails;
        JobNotification.IsCellEnabled = isPermissionGranted;
        JobEmail.IsCellEnabled = isPermissionGranted;
        EnquiryEmail.IsCellEnabled = isPermissionGranted;
        EnquiryNotification.IsCellEnabled = isPermissionGranted;
    }

    private void DismissView()
    {
        ViewModel.SaveChangesOnExit();
    }

    /// <summary>
    /// Back navigation of page when set out of hardware
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        DismissView();
        // Returning true stops the default back navigation, so leaving the page always goes
        // through the save.
        return true;
    }
}
