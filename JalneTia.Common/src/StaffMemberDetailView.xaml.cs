/*
 * Code-behind for a staff member detail page that forwards user actions to its view model and
 * adjusts which cells are shown. The new-staff flag, read once in the constructor, decides whether
 * the username is an editable cell that mirrors the email or read-only text. The email
 * text-changed handler is attached only while the page is on screen. Role cells are recomputed at
 * setup and after a successful activation.
 */
using JalneTia.Common.Pages.Common.Controls.Modern.CellViews;
namespace JalneTia;

public partial class StaffMemberDetailView : MauiView<StaffMemberDetailViewModel>
{
    bool _isNewStaff;

    public StaffMemberDetailView(StaffMemberDetailViewModel viewModel)
        : base(viewModel)
    {
        BindingContext = viewModel;
        ObjectToValidate = viewModel.StaffMember;
        _isNewStaff = viewModel.IsNewStaffMember();
        // This must run before Initialize, which reads the flag to set the username cell's toggle.
        viewModel.UseEmailAsUsername = _isNewStaff;
        InitializeComponent();
        Initialize();
    }

    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        ViewModel.DismissView();
    }

    protected override void OnAppearing()
    {
        Email.EntryTextChanged += OnEmailTextChanged;
        ViewModel.Refresh();
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Detaching here pairs with the subscription in OnAppearing, so each appearance adds one
        // handler.
        Email.EntryTextChanged -= OnEmailTextChanged;
    }

    public void OnEmailTextChanged(object sender, TextChangedEventArgs e)
    {
        if (!ViewModel.UseEmailAsUsername)
        {
            return;
        }
        // Only while the email-as-username option is on, each email edit overwrites the username.
        UserName.TextValue = Email.DetailText;
    }

    void Initialize()
    {
        // New staff get the editable username cell; existing staff see the read-only text view
        // instead.
        UserNameTextView.IsVisible = !_isNewStaff;
        UserName.IsVisible = _isNewStaff;
        UserName.IsCellToggled = ViewModel.UseEmailAsUsername;

        if (Role != null)
        {
            Role.AccessoryViewType = ViewModel.AbleToChangePermission()
                ? AccessoryViewType.Disclosure
                : AccessoryViewType.None;
        }
        RefreshRoleFields();
    }

    protected override bool OnBackButtonPressed()
    {
        ViewModel.DismissView();
        // Returning true consumes the hardware back press, so leaving goes through DismissView.
        return true;
    }

    public void OnAccessPermissionCellTapped(object sender, EventArgs e)
    {
        if (ViewModel.AbleToChangePermission())
        {
            ViewModel?.OnAccessPermissionCellTapped();
        }
    }

    public void OnSaveButtonClicked(object sender, EventArgs e) => ViewModel?.SaveChangesOnExitAsync();

    public void OnWorkTypeCellTapped(object sender, EventArgs e) => ViewModel?.OnWorkTypeCellTapped();

    public void OnHighLightColorChange(object sender, EventArgs e) => ViewModel?.OnColorCellTapped();

    public async void OnActivateStaff(object sender, EventArgs e)
    {
        if (await ViewModel?.OnActivateStaff())
        {
            // Activation can change archived state, which the Role cell's visibility depends on.
            RefreshRoleFields();
        }
    }

    public void OnDeactivateStaff(object sender, EventArgs e) => ViewModel?.OnDeactivateStaff();

    public void OnEntryFocusChanged(object sender, FocusEventArgs e)
    {
        // While any entry has focus, both notification sections ignore touches.
        PushNotificationsSection.InputTransparent = e.IsFocused;
        EmailNotificationsSection.InputTransparent = e.IsFocused;
    }

    void RefreshRoleFields()
    {
        var staff = ViewModel.StaffMember;
        var ableToChangeRole = ViewModel.AbleToChangeRole;
        // When the role is changeable but the staff member is archived, neither role cell is
        // shown.
        Role.IsVisible = ableToChangeRole && !ViewModel.StaffMember.IsArchived;
        UnchangeAbleRole.IsVisible = !ableToChangeRole;

        if (staff == null && !ableToChangeRole)
        {
            return;
        }

        // A partner ID takes precedence over the role name.
        UnchangeAbleRole.DetailText = staff.PartnerId.HasValue ? AppStrings.Partner : staff.Role?.Name;
    }

    public void OnResetDeviceAuthentication(object sender, EventArgs e) => ViewModel.ResetDeviceAuthentication();
}
