/*
 * Code-behind for an invoice list page whose commands are each created on first read and forward
 * to InvoiceListViewModel. The first appearance of the page loads the invoices. Tab changes,
 * search, refresh, paging, add, edit and close all go through the view model. The hardware back
 * button is also handled by the view model.
 */
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using LayoutOptions = Microsoft.Maui.Controls.LayoutOptions;

namespace JalneTia;

public partial class InvoiceListView : MauiView<InvoiceListViewModel>
{
    /// <summary>
    /// Makes the first load happen once per page instance, not each time the page reappears.
    /// </summary>
    bool _isLoaded;

    /// <summary>
    /// The command is cached in its backing field, so every read returns the same instance.
    /// </summary>
    public ICommand CloseCommand => _closeCommand ??= new AsyncRelayCommand(GoBackAsync);
    ICommand _closeCommand;

    public ICommand TabChangedCommand => _tabChangedCommand ??= new AsyncRelayCommand<object>(OnTabChangedAsync);
    ICommand _tabChangedCommand;

    public ICommand ShowOptionsCommand => _showOptionsCommand ??= new Command(ShowOptions);
    ICommand _showOptionsCommand;

    public ICommand SearchCommand => _searchCommand ??= new AsyncRelayCommand<string>(SearchAsync);
    ICommand _searchCommand;

    public ICommand EditInvoiceCommand => _editInvoiceCommand ??= new AsyncRelayCommand<InvoiceEntity>(EditInvoiceAsync);
    ICommand _editInvoiceCommand;

    /// <summary>
    /// Virtual so a subclass can move the floating action button; the default places it at the end.
    /// </summary>
    public virtual LayoutOptions FloatingActionButtonPosition => LayoutOptions.End;

    public ICommand AddNewInvoiceCommand => _addNewInvoiceCommand ??= new AsyncRelayCommand(AddInvoiceAsync);
    ICommand _addNewInvoiceCommand;

    public ICommand RefreshInvoicesCommand => _refreshInvoicesCommand ??= new AsyncRelayCommand(RefreshAsync);
    ICommand _refreshInvoicesCommand;

    public ICommand LoadMoreCommand => _loadMoreCommand ??= new AsyncRelayCommand(LoadMoreAsync);
    ICommand _loadMoreCommand;

    public InvoiceListView(InvoiceListViewModel viewModel) : base(viewModel)
    {
        // Set before InitializeComponent, so bindings in the markup resolve against the view model
        // as soon as they are created.
        BindingContext = viewModel;
        InitializeComponent();
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();

        if (_isLoaded) return;

        // Set before the await, so an OnAppearing during the refresh returns early instead of
        // starting a second load.
        _isLoaded = true;

        await RefreshAsync();
    }

    protected virtual async Task OnTabChangedAsync(object tabValue)
    {
        // Any value that is not an InvoiceListFilter, null included, is ignored.
        if (tabValue is not InvoiceListFilter filter)
        {
            return;
        }

        ViewModel.SendScreenData(null);

        await ViewModel.GetInvoicesAsync(filter);
    }

    protected virtual void ShowOptions()
    {
        ViewModel.ShowOptions();
    }

    protected virtual async Task SearchAsync(string searchText)
    {
        // The text is stored first, so it is already set when the refresh runs.
        ViewModel.SearchText = searchText;

        await ViewModel.RefreshInvoices();
    }

    protected virtual Task EditInvoiceAsync(InvoiceEntity invoiceEntity)
    {
        ViewModel.EditInvoice(invoiceEntity);
        // The view model call is synchronous, so a completed task is returned to fit
        // AsyncRelayCommand.
        return Task.CompletedTask;
    }

    protected virtual async Task AddInvoiceAsync()
    {
        await ViewModel.AddNewInvoice();
    }

    protected virtual async Task RefreshAsync()
    {
        await ViewModel.RefreshInvoices();
    }

    protected virtual async Task LoadMoreAsync()
    {
        await ViewModel.GetMoreInvoices();
    }

    protected virtual async Task GoBackAsync()
    {
        await ViewModel.CloseViewAsync(TransitionAnimation.Slide);
    }

    protected override bool OnBackButtonPressed()
    {
        // True consumes the back press; false lets MAUI run its default back navigation.
        return ViewModel.NavigateBack();
    }
}
