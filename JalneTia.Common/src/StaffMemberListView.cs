using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Handlers;
using JalneTia.Common.Application.Company.Extensions;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class StaffMemberListView : MauiView<StaffMemberListViewModel>
{
    private ICommand? _closeCommand;
    /// <summary>
    /// Commands are created lazily on first access and then reused, so the XAML toolbar and add
    /// button bind to one instance each.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new AsyncRelayCommand(GoBackAsync);

    private ICommand? _addNewStaffMemberCommand;
    public ICommand AddNewStaffMemberCommand => _addNewStaffMemberCommand ??= new RelayCommand(AddNewStaffMember);

    public StaffMemberListView(StaffMemberListViewModel viewModel) : base(viewModel)
    {
        // The binding context is set before InitializeComponent so the XAML bindings resolve
        // against the view model as they are created.
        BindingContext = viewModel;
        InitializeComponent();
    }

    /// <summary>
    /// Called when the user taps the back button on the navigation bar
    /// </summary>
    public void NavigationBackButtonPressed(object sender, EventArgs e)
    {
        DismissView();
    }

    // For Android Hardware back button only
    protected override bool OnBackButtonPressed()
    {
        DismissView();
        // Returning true stops the platform's default back handling, so only DismissView closes
        // this view.
        return true;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // An active search filter is re-applied instead of reloading the full list, so returning
        // from a detail view keeps the filtered results.
        if (string.IsNullOrEmpty(ViewModel.SearchText))
        {
            // Refresh the displayed data
            ViewModel.LoadData();
        }
        else
        {
            ViewModel.SearchStaffMember();
        }

        // Show the add button unless the automatic subscription update mode is enabled and...
        // ... the staff member lacks the plan & billing permission
        FAButton.IsVisible = !AppContext.Current.CompanyInfo.UsesAutomaticSubscriptionUpdateMode()
            || (AppContext.Current.CompanyInfo.UsesAutomaticSubscriptionUpdateMode()
                && AppContext.Current.StaffMember.Role.CanAccessPlanAndBilling);
    }

    private void DismissView()
    {
        ViewModel?.PopViewFromWorkspace();
    }

    /// <summary>
    /// Display the detail of associated staff member, called from user tap on the staff member item
    /// </summary>
    public void OnStaffMemberTapped(object sender, EventArgs e)
    {
        // Only StaffListItemView carries the EntityId; other senders are ignored.
        if (sender is not StaffListItemView itemView)
        {
            return;
        }

        ViewModel?.NavigateToStaffMemberDetailView(itemView.EntityId);
    }

    public void OnAddClicked()
    {
        ViewModel?.CreateNewStaffMember();
    }

    private async Task GoBackAsync()
    {
        await ViewModel.CloseViewAsync(TransitionAnimation.Slide);
    }

    private void AddNewStaffMember()
    {
        ViewModel.CreateNewStaffMember();
    }
}
