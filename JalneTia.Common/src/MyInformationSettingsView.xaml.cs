/*
 * Shows and edits a staff member's details: the constructor binds the view model, sets its staff
 * member for validation, builds the XAML controls, then enables or locks them from
 * AbleToUpdateDetails. Handlers pass back, save, work-type, colour and mobile-number actions to
 * the view model.
 */
using CommunityToolkit.Maui.Converters;
using CommunityToolkit.Maui.Markup;

namespace JalneTia;


public partial class MyInformationSettingsView : MauiView<MyInformationSettingsViewModel>
{
    public MyInformationSettingsView(MyInformationSettingsViewModel viewModel)
        : base(viewModel)
    {
        this.BindingContext = viewModel;
        this.ObjectToValidate = viewModel.StaffMember;

        // Must come before SetupAbleToUpdate, which reads the named controls built here.
        InitializeComponent();

        this.SetupAbleToUpdate();
    }

    private void SetupAbleToUpdate()
    {
        // Most controls use IsDisabled, so they take the negation; Role and WorkType use IsEnabled
        // directly.
        bool ableToUpdateDetails = this.ViewModel.AbleToUpdateDetails;

        this.FullName.IsDisabled = !ableToUpdateDetails;
        this.Email.IsDisabled = !ableToUpdateDetails;

        // With device authentication both enabled and set up, the authentication mobile field
        // replaces the editable mobile field.
        if (this.ViewModel.StaffMember.DeviceAuthenticationEnabled && this.ViewModel.StaffMember.DeviceAuthenticationSetupCompleted)
        {
            this.Mobile.IsVisible = false;
            this.AuthenticationMobile.IsVisible = true;
        }
        else
        {
            this.Mobile.IsDisabled = !ableToUpdateDetails;
        }

        this.Phone.IsDisabled = !ableToUpdateDetails;
        this.Role.IsEnabled = ableToUpdateDetails;
        this.HighlightColourAsInt.IsDisabled = !ableToUpdateDetails;

        this.WorkType.IsEnabled = ableToUpdateDetails;

        this.UnitCost.IsDisabled = !ableToUpdateDetails;
        this.ApprovalConfirmationToggle.IsDisabled = !ableToUpdateDetails;
        this.EmailInvoiceToggle.IsDisabled = !ableToUpdateDetails;
        this.CopyBillToCostsToggle.IsDisabled = !ableToUpdateDetails;

        this.SaveButton.IsVisible = ableToUpdateDetails;
        // The replacer fills the save button's place when editing is off.
        this.SaveButtonReplacer.IsVisible = !ableToUpdateDetails;
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        this.ViewModel.DismissView();
    }

    protected override bool OnBackButtonPressed()
    {
        this.ViewModel.DismissView();
        // Returning true marks the back press as handled, suppressing default back navigation in
        // favour of DismissView.
        return true;
    }

    public void OnSaveButtonClicked(object sender, EventArgs e)
    {
        this.ViewModel?.SaveChangesOnExitAsync();
    }

    public void OnWorkTypeCellTapped(object sender, EventArgs e)
    {
        this.ViewModel?.OnWorkTypeCellTapped();
    }

    public void OnHighLightColorChange(object sender, EventArgs e)
    {
        this.ViewModel?.OnColorCellTapped();
    }

    public async void OnChangeAuthenticationMobileNumber(object sender, EventArgs e)
    {
        await this.ViewModel.UpdateAuthenticatedMobileNumber();
    }
}
