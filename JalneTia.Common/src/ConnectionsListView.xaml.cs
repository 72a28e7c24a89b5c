/*
 * Exposes lazily built commands for searching, adding, editing, going back, switching filter tabs
 * and refreshing, each forwarding to the view model given to the constructor. Appearing runs the
 * refresh command, and the hardware back button defers to the view model.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Views.Common.Controls.Modern;
using Mellatra.Core.Extensions;

namespace JalneTia;

public partial class ConnectionsListView : MauiView<ConnectionsListViewModel>
{
	private ICommand _searchCommand;
	/// <summary>
	/// Each command is created on first access and cached in its backing field, so bindings reuse
	/// one instance.
	/// </summary>
	public ICommand SearchCommand => _searchCommand ??= new RelayCommand<string>(ExecuteSearch);

	private ICommand _addCommand;
	public ICommand AddCommand => _addCommand ??= new RelayCommand(ExecuteAddConnection);

	private ICommand _editCommand;
	public ICommand EditCommand => _editCommand ??= new RelayCommand<StaffMemberEntity>(ExecuteEditConnection);

	private ICommand _goBackCommand;
	public ICommand GoBackCommand => _goBackCommand ??= new AsyncRelayCommand(GoBackAsync);

	private ICommand _filterTabChanged;
	public ICommand FilterTabChanged => _filterTabChanged ??= new AsyncRelayCommand<ConnectionsTab>(ExecutedFilterTabChanged);

	private ICommand _refreshCommand;
	public ICommand RefreshCommand => _refreshCommand ??= new AsyncRelayCommand(RefreshAsync);

	public ConnectionsListView(ConnectionsListViewModel viewModel) :
		base(viewModel)
	{
		// Set before InitializeComponent so bindings created there already have the view model as
		// source.
		BindingContext = viewModel;
		InitializeComponent();
	}

	protected override async void OnAppearing()
	{
		base.OnAppearing();

		// While a refresh is still running, the async command reports it cannot execute, so a
		// second refresh is not started.
		if (RefreshCommand.CanExecute(null))
		{
			await RefreshCommand.RunAsync(null);
		}
	}

	public void ExecuteAddConnection()
	{
		ViewModel.CreateNewInvitation();
	}

	public void ExecuteEditConnection(StaffMemberEntity staffMemberEntity)
	{
		// Pending connections open the invitation detail; the early return keeps ShowDetail from
		// also running.
		if (staffMemberEntity.IsPendingConnection)
		{
			ViewModel.ShowInviteDetail(staffMemberEntity);
			return;
		}

		ViewModel.ShowDetail(staffMemberEntity);
	}

	private void ExecuteSearch(string searchText)
	{
		// The finally block clears IsLoading even if filtering throws.
		try
		{
			ViewModel.IsLoading = true;
			ViewModel.FilterConnections(searchText);
		}
		finally
		{
			ViewModel.IsLoading = false;
		}
	}

	private async Task ExecutedFilterTabChanged(ConnectionsTab connectionsTab)
	{
		// The selected tab is not passed on.
		await ViewModel.RefreshAsync();
	}

	public Task RefreshAsync()
	{
		return ViewModel.RefreshAsync();
	}

	public Task GoBackAsync()
	{
		return ViewModel.CloseViewAsync(TransitionAnimation.Slide);
	}

	protected override bool OnBackButtonPressed()
	{
		// Returning true keeps the platform from doing its own back navigation.
		return ViewModel.NavigateBack();
	}
}
