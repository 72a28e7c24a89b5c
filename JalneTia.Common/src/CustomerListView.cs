/*
 * Shows a customer list and hands every action to a CustomerListViewModel. The page exposes lazily
 * built commands that pass filter changes, searches, paging, edits, additions and closing to the
 * view model. Only the first appearance triggers a refresh. Subclasses can override the refresh,
 * filter, edit and add handlers.
 */
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using System.Windows.Input;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public partial class CustomerListView : MauiView<CustomerListViewModel>
{
	/// <summary>
	/// Set on the first appearance so that coming back to the page does not reload the list.
	/// </summary>
	private bool _isLoaded = false;

	public CustomerListView( CustomerListViewModel viewModel ) : base(viewModel)
	{

        BindingContext = viewModel;

        InitializeComponent();
    }

    public virtual LayoutOptions FloatingActionButtonPosition => LayoutOptions.End;


    #region LifeCycle
    /// <summary>
    /// The flag is set before the await, so an appearance that happens while the refresh is still
    /// running returns early.
    /// </summary>
    protected async override void OnAppearing()
	{
		base.OnAppearing();
        if (_isLoaded)
        {
            return;
        }

        _isLoaded = true;

		await this.ExecuteRefreshAsync();
	}

	protected override bool OnBackButtonPressed()
	{
        // Returns the view model's answer, and in MAUI a true result stops the default back
        // navigation.
        return ViewModel.NavigateBack();
    }

	#endregion

	#region Commands
	private ICommand _closeCommand;
	/// <summary>
	/// Each command is built on first access and cached in its backing field, so every read returns
	/// the same instance.
	/// </summary>
	public ICommand CloseCommand =>
		_closeCommand ??= new AsyncRelayCommand(GoBackAsync);

	private ICommand _filterChangedCommand;
	public ICommand FilterChangedCommand =>
		_filterChangedCommand ??= new AsyncRelayCommand<CustomerListFilter>( ExecuteFilterChangedAsync );

    private ICommand _refreshCommand;
    public ICommand RefreshCommand =>
        _refreshCommand ??= new AsyncRelayCommand( ExecuteRefreshAsync );

	private ICommand _loadMoreCommand;
	public ICommand LoadMoreCommand =>
		_loadMoreCommand ??= new AsyncRelayCommand<object>( ExecuteLoadMoreCustomerAsync );

    private ICommand _searchCustomerCommand;
    public ICommand SearchCustomerCommand =>
        _searchCustomerCommand ??= new AsyncRelayCommand<string>( ExecuteSearchCustomerAsync );

    private ICommand _editCustomerCommand;
    public ICommand EditCustomerCommand =>
        _editCustomerCommand ??= new AsyncRelayCommand<object>( ExecuteEditCustomerAsync );

    private ICommand _addNewCustomerCommand;
    public ICommand AddNewCustomerCommand =>
        _addNewCustomerCommand ??= new AsyncRelayCommand<string>( ExecuteAddCustomerAsync );

    #endregion

    #region Methods
    protected virtual Task ExecuteRefreshAsync()
    {
        // Reload the first set of customers.
        return ViewModel.RefreshCustomers();
    }

	protected virtual Task ExecuteFilterChangedAsync( CustomerListFilter filter )
	{
        ViewModel.SendScreenData();
        return ViewModel.GetCustomersAsync( filter );
	}

	async Task ExecuteSearchCustomerAsync(string searchText)
    {
        await ViewModel.SearchCustomerAsync( searchText);
    }

	async Task ExecuteLoadMoreCustomerAsync( object param)
	{
        // Any parameter other than a CustomerListFilter, null included, ends the command without
        // loading more.
        if (param is CustomerListFilter filter)
			ViewModel.Filter = filter;
		else
			return;

        await ViewModel.GetMoreCustomers();
    }

    protected virtual Task ExecuteEditCustomerAsync( object param )
	{
        // Other parameter types are ignored, and the method reports completion at once.
        if (param is CustomerEntity customer)
            ViewModel.EditCustomer( customer );

        return Task.CompletedTask;
    }

    protected virtual Task ExecuteAddCustomerAsync( string name )
    {
        return ViewModel.AddNewCustomer( name );
    }


    async Task GoBackAsync()
    {
        await ViewModel.CloseViewAsync( TransitionAnimation.Slide );
    }
    #endregion
}
