/*
 * Connects the purchases list page's UI commands to its view model. Each command is created on
 * first access, cached in its backing field, and calls a protected virtual method that forwards to
 * the view model, so subclasses can change any action. The list loads once, on the first
 * appearance. Picking a filter tab clears the screen data, applies the filter and refreshes, then
 * notifies the load-more texts.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Mellatra.Core.Extensions;
using JalneTia.Common.Views;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;

namespace JalneTia
{
    public partial class PurchasesListView : MauiView<PurchasesListViewModel>
    {
        /// <summary>
        /// Each command is built the first time its property is read (via ??=) and reused
        /// afterwards, so bindings always get the same instance.
        /// </summary>
        ICommand? _closeCommand;
        public ICommand CloseCommand => _closeCommand ??= new AsyncRelayCommand(GoBackAsync);

        ICommand? _tabChangedCommand;
        public ICommand TabChangedCommand => _tabChangedCommand ??= new AsyncRelayCommand<object>(OnTabChangedAsync);
        
        ICommand? _searchCommand;
        public ICommand SearchCommand => _searchCommand ??= new AsyncRelayCommand<string?>(SearchAsync);

        ICommand? _editPurchaseCommand;
        public ICommand EditPurchaseCommand => _editPurchaseCommand ??= new AsyncRelayCommand<Entity>(EditAsync);

        ICommand? _addNewPurchaseOrderCommand;
        public ICommand AddNewPurchaseOrderCommand => _addNewPurchaseOrderCommand ??= new AsyncRelayCommand(AddAsync);

        ICommand? _refreshPurchasesCommand;
        public ICommand RefreshPurchasesCommand => _refreshPurchasesCommand ??= new AsyncRelayCommand(RefreshAsync);

        ICommand? _loadMoreCommand;
        public ICommand LoadMoreCommand => _loadMoreCommand ??= new AsyncRelayCommand(LoadMoreAsync);

        /// <summary>
        /// Defaults to End; a subclass can override it to move the floating button.
        /// </summary>
        public virtual LayoutOptions FloatingActionButtonPosition => LayoutOptions.End;

        public PurchasesListView(PurchasesListViewModel viewModel) : base(viewModel)
        {
            BindingContext = viewModel;
            InitializeComponent();
        }

        /// <summary>
        /// Set on the first appearance, so coming back to this page keeps the current list instead
        /// of reloading it.
        /// </summary>
        bool _isLoaded;
        /// <summary>
        /// This must stay async void to override the void OnAppearing, so no caller awaits the
        /// refresh.
        /// </summary>
        protected async override void OnAppearing()
        {
            base.OnAppearing();

            if (_isLoaded)
                return;

            _isLoaded = true;

            await RefreshAsync();
        }

        protected async virtual Task OnTabChangedAsync(object tabValue)
        {
            // A tab value that is not a filter skips the reload, but the load-more texts are still
            // notified.
            if(tabValue is PurchasesListFilter filter)
            {
                ViewModel.SendScreenData(null);
                ViewModel.SetPurchasesAsync(filter);
                // This runs the refresh command, not RefreshAsync directly.
                await RefreshPurchasesCommand.RunAsync();
            }

            ViewModel.RaisePropertyChanged(nameof(ViewModel.LoadMoreText));
            ViewModel.RaisePropertyChanged(nameof(ViewModel.LoadingMoreText));
        }
        protected async virtual Task SearchAsync(string? searchText)
        {
            // The text is stored before the refresh so the reload uses it. A null value is stored
            // as it is.
            ViewModel.SearchText = searchText;
            await ViewModel.RefreshPurchases();
        }

        protected virtual Task EditAsync(Entity entity)
        {
            ViewModel.EditPurchase(entity);
            return Task.CompletedTask;
        }

        protected virtual Task AddAsync()
        {
            ViewModel.AddNewPurchase();
            return Task.CompletedTask;
        }

        protected async virtual Task RefreshAsync()
        {
            await ViewModel.RefreshPurchases();
        }

        protected async virtual Task LoadMoreAsync()
        {
            await ViewModel.GetMorePurchases();
        }

        public void OnBackButtonClicked(object sender, EventArgs e)
        {
            ViewModel.NavigateBack();
        }

        /// <summary>
        /// The result of NavigateBack goes to the platform, unlike OnBackButtonClicked, which
        /// ignores it.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return ViewModel.NavigateBack();
        }

        protected virtual Task GoBackAsync()
        {
            return ViewModel.CloseViewAsync(TransitionAnimation.Slide);
        }
    }
}
