/*
 * Code-behind for a page that lists enquiries under two filters, To Do and Done, and passes user
 * actions on to its view model. Each action is exposed as a lazily created command that calls a
 * private method, which then calls into EnquiryListViewModel. The constructor builds FilterSpecs
 * before InitializeComponent, so the filters already exist when the page's markup is loaded.
 * Search stores the new text on the view model and then reloads the list the same way a manual
 * refresh does.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Views.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Modern.ListViews;

namespace JalneTia;

public partial class EnquiryListView : MauiView<EnquiryListViewModel>
{
    /// <summary>
    /// Backing fields for the command properties below. Each stays null until its property is first
    /// read, and every later read returns that same instance.
    /// </summary>
    private ICommand? _closeCommand;
    private ICommand? _tabChangedCommand;
    private ICommand? _searchCommand;
    private ICommand? _editEnquiryCommand;
    private ICommand? _addNewEnquiryCommand;
    private ICommand? _refreshEnquiriesCommand;
    private ICommand? _loadMoreCommand;

    public ICommand CloseCommand => _closeCommand ??= new AsyncRelayCommand(GoBackAsync);

    public ICommand TabChangedCommand => _tabChangedCommand ??= new RelayCommand(OnTabChanged);

    public ICommand SearchCommand => _searchCommand ??= new AsyncRelayCommand<string>(SearchListAsync);

    public ICommand EditEnquiryCommand => _editEnquiryCommand ??= new AsyncRelayCommand<EnquiryEntity>(EditEnquiryAsync);

    public ICommand AddNewEnquiryCommand => _addNewEnquiryCommand ??= new AsyncRelayCommand(AddNewEnquiry);

    public ICommand RefreshEnquiriesCommand => _refreshEnquiriesCommand ??= new AsyncRelayCommand(RefreshAsync);

    public ICommand LoadMoreCommand => _loadMoreCommand ??= new AsyncRelayCommand(GetMoreItemsAsync);

    /// <summary>
    /// Kept as string literals rather than nameof, so the compiler does not check these names
    /// against any type.
    /// </summary>
    public static readonly string[] ResizableListItemPropertyNames =
    [
        "Name",
        "CreatedOn",
        "Location",
        "Source",
        "StateId",
    ];

    public List<ListViewFilterSpec> FilterSpecs { get; }

    public EnquiryListView(EnquiryListViewModel viewModel) : base(viewModel)
    {
        BindingContext = viewModel;

        // FilterSpecs has no setter and raises no change notice, so it has to be filled before
        // InitializeComponent for anything reading it during loading to see the filters.
        FilterSpecs = SetFilters();

        InitializeComponent();
    }

    private List<ListViewFilterSpec> SetFilters()
    {
        return
        [
            new ListViewFilterSpec
            {
                // Each spec and its empty-state view take the view model as binding context, so
                // their Bind calls for the caption and help link resolve against
                // EnquiryListViewModel. The two specs differ only in filter key, image, texts and
                // caption source.
                BindingContext = ViewModel,
                FilterKey = EnquiryListFilter.ToDo,
                Content = new EmptyStateView
                {
                    BindingContext = ViewModel,
                    ImageSource = ImageSourceHelper.EmptyEnquiryToDoImage,
                    Title = AppStrings.EnquiryEmptyStateToDoTitle,
                    Description = AppStrings.EnquiryEmptyStateToDoDetailText,
                    LearnMoreCaption = AppStrings.EnquiryEmptyStateLearnMoreText,
                    ChatBotWindowTitle = AppStrings.EnquiryEmptyStateHelpArticleTitle,
                }.Bind(EmptyStateView.LearnMoreLinkProperty, nameof(EnquiryListViewModel.EnquiryHelpLink)),
            }.Bind(ListViewFilterSpec.CaptionProperty, nameof(EnquiryListViewModel.ToDoCaption)),

            new ListViewFilterSpec
            {
                BindingContext = ViewModel,
                FilterKey = EnquiryListFilter.Done,
                Content = new EmptyStateView
                {
                    BindingContext = ViewModel,
                    ImageSource = ImageSourceHelper.EmptyEnquiryDoneImage,
                    Title = AppStrings.EnquiryEmptyStateDoneTitle,
                    Description = AppStrings.EnquiryEmptyStateDoneDetailText,
                    LearnMoreCaption = AppStrings.EnquiryEmptyStateLearnMoreText,
                    ChatBotWindowTitle = AppStrings.EnquiryEmptyStateHelpArticleTitle,
                }.Bind(EmptyStateView.LearnMoreLinkProperty, nameof(EnquiryListViewModel.EnquiryHelpLink)),
            }.Bind(ListViewFilterSpec.CaptionProperty, nameof(EnquiryListViewModel.DoneCaption)),
        ];
    }

    protected override bool OnBackButtonPressed()
    {
        // The view model's result decides whether the system back action is consumed; returning
        // true keeps the page from being popped by default.
        return ViewModel.NavigateBack();
    }

    private Task GoBackAsync()
    {
        return ViewModel.CloseViewAsync(TransitionAnimation.Slide);
    }

    private void OnTabChanged()
    {
        // Called with null; the command passes on no data about which tab is now selected.
        ViewModel.SendScreenData(null);
    }

    private async Task SearchListAsync(string searchText)
    {
        // The text is stored first so the refresh that follows uses it, and null or empty text is
        // passed through unchanged.
        ViewModel.SearchText = searchText;
        await RefreshAsync();
    }

    private async Task RefreshAsync()
    {
        await ViewModel.RefreshItems();
    }

    private async Task EditEnquiryAsync(EnquiryEntity enquiry)
    {
        await ViewModel.EditEnquiryAsync(enquiry);
    }

    private async Task AddNewEnquiry()
    {
        await ViewModel.AddNewEnquiryAsync();
    }

    private async Task GetMoreItemsAsync()
    {
        // Awaiting here keeps the command busy until loading ends, and with default
        // AsyncRelayCommand options it won't start a second load in the meantime.
        await ViewModel.GetMoreItemsAsync();
    }
}
