/*
 * Code-behind for a MAUI supplier list page that exposes lazily created async commands for
 * closing, tab changes, search, edit, add, refresh and paging. Each command forwards to the
 * supplier view model. On first appearance the page runs a single refresh, and a flag stops later
 * appearances from reloading the list. Both the hardware back button and the back-button event
 * handler route to the view model's NavigateBack.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Views.Common.Controls.Modern;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System;
using System.CodeDom.Compiler;

namespace JalneTia;

[XamlFilePath("Pages/Suppliers/SupplierListView.xaml")]
public partial class SupplierListView : MauiView<SupplierListViewModel>
{
    /// <summary>
    /// Each command field stays null until its property is first read, then caches the instance so
    /// bindings get the same command object every time.
    /// </summary>
    private ICommand _closeCommand;
    private ICommand _tabChangedCommand;
    private ICommand _searchCommand;
    private ICommand _editSupplierCommand;
    private ICommand _addNewSupplierOrderCommand;
    private ICommand _refreshSuppliersCommand;
    private ICommand _loadMoreCommand;
    /// <summary>
    /// Set on first appearance so that returning to the page does not reload the list.
    /// </summary>
    private bool _isLoaded;

    public SupplierListView(SupplierListViewModel viewModel)
    :base(viewModel)
    {
        // Set before InitializeComponent, so bindings created while the XAML loads already see the
        // view model.
        BindingContext = viewModel;
        InitializeComponent();
    }

    public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new AsyncRelayCommand(GoBackAsync));

    public ICommand TabChangedCommand => _tabChangedCommand ?? (_tabChangedCommand = new AsyncRelayCommand<object>(OnTabChangedAsync));

    public ICommand SearchCommand => _searchCommand ?? (_searchCommand = new AsyncRelayCommand<string>(SearchAsync));

    public ICommand EditSupplierCommand => _editSupplierCommand ?? (_editSupplierCommand = new AsyncRelayCommand<SupplierEntity>(EditAsync));

    public ICommand AddNewSupplierCommand => _addNewSupplierOrderCommand ?? (_addNewSupplierOrderCommand = new AsyncRelayCommand<string>(AddAsync));

    public ICommand RefreshSuppliersCommand => _refreshSuppliersCommand ?? (_refreshSuppliersCommand = new AsyncRelayCommand(RefreshAsync));

    public ICommand LoadMoreCommand => _loadMoreCommand ?? (_loadMoreCommand = new AsyncRelayCommand(LoadMoreAsync));

    public virtual LayoutOptions FloatingActionButtonPosition => LayoutOptions.End;

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The flag is set before awaiting, so an OnAppearing during the refresh returns early
        // instead of starting a second load.
        if (_isLoaded) return;
        _isLoaded = true;
        await RefreshAsync();
    }

    protected virtual async Task OnTabChangedAsync(object tabValue)
    {
        // Values that are not a SupplierListFilter are ignored, and the command then does nothing.
        if (tabValue is not SupplierListFilter tab) return;
        ViewModel.SendScreenData(null);
        await ViewModel.GetSuppliersAsync(tab);
    }

    protected virtual async Task SearchAsync(string searchText)
    {
        // The text is stored first so that RefreshSuppliers queries with the new search text.
        ViewModel.SearchText = searchText;
        await ViewModel.RefreshSuppliers();
    }

    protected virtual Task EditAsync(SupplierEntity entity)
    {
        // The synchronous call is wrapped in a completed task to fit the AsyncRelayCommand
        // signature.
        ViewModel.EditSupplier(entity);
        return Task.CompletedTask;
    }

    protected virtual async Task AddAsync(string supplierName)
    {
        await ViewModel.AddNewSupplier(supplierName);
    }

    protected virtual async Task RefreshAsync()
    {
        await ViewModel.RefreshSuppliers();
    }

    protected virtual async Task LoadMoreAsync()
    {
        await ViewModel.GetMoreSuppliers();
    }

    public void OnBackButtonClicked(object sender, EventArgs e)
    {
        ViewModel.NavigateBack();
    }

    /// <summary>
    /// NavigateBack's result is returned as whether the back press was handled.
    /// </summary>
    protected override bool OnBackButtonPressed() => ViewModel.NavigateBack();

    protected virtual Task GoBackAsync() => ViewModel.CloseViewAsync(TransitionAnimation.Slide);
}
