/*
 * Builds, in code, a page that lists tasks under To Do and Done tabs, with pull-to-refresh, a
 * load-more footer, a floating add button, a checkbox on each item and tap-to-edit. The
 * constructor renders the whole visual tree once, binding controls to the view model and to
 * commands exposed by the page itself. Showing the page, switching tabs and pulling down all run
 * RefreshCommand, which hands off to the view model. While a checkbox change is being saved,
 * IsTaskItemActionExecuting disables LoadMoreCommand, so paging cannot run alongside it. Add and
 * edit open a detail view model modally through the navigation service.
 */
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.Controls.Shapes;
using Mellatra.Core.Application.Tasks.Enumerations;
using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using FontAttributes = Microsoft.Maui.Controls.FontAttributes;
using HorizontalStackLayout = Microsoft.Maui.Controls.HorizontalStackLayout;
using View = Microsoft.Maui.Controls.View;
using JalneTia.Common.Pages.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Layouts;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Views.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Modern.ListViews;
using SkiaSharp.Views.Maui;
using static CommunityToolkit.Maui.Markup.GridRowsColumns;

namespace JalneTia
{
    public class ToDoListView : MauiView<ToDoListViewModel>
    {
        private readonly IBusyIndicatorService _busyIndicatorService;
        private readonly IPageNavigationService _pageNavigationService;
        /// <summary>
        /// Assigned in RenderList, which the constructor reaches through Render, so it is set once
        /// construction ends. OnTabChangedAsync uses it to scroll back to the top.
        /// </summary>
        private CollectionView _collectionView = null!;
        /// <summary>
        /// Backing field that makes LoadMoreCommand one cached instance. NotifyCanExecuteChanged
        /// must reach the same command object that the footer is bound to.
        /// </summary>
        private IAsyncRelayCommand? _loadMoreCommand;

        /// <summary>
        /// Milliseconds to wait after toggling a checkbox, so the new tick is shown before the view
        /// model completes or reopens the task.
        /// </summary>
        private const int CheckBoxAnimationDelay = 200;
        private bool _isTaskItemActionExecuting;

        /// <summary>
        /// These getters build a new command on each read and hold no state. Only LoadMoreCommand
        /// is cached and has a can-execute rule.
        /// </summary>
        public IAsyncRelayCommand TabChangedCommand => new AsyncRelayCommand(OnTabChangedAsync);
        public IAsyncRelayCommand CompleteCommand => new AsyncRelayCommand<TaskItemViewData>(OnCheckBoxTappedAsync);
        public IAsyncRelayCommand AddCommand => new AsyncRelayCommand(OnAddAsync);
        public IAsyncRelayCommand EditCommand => new AsyncRelayCommand<TaskItemViewData>(OnEditAsync);
        public IAsyncRelayCommand RefreshCommand => new AsyncRelayCommand(RefreshAsync);

        /// <summary>
        /// Can execute only while no checkbox action is running. The setter of
        /// IsTaskItemActionExecuting raises the change.
        /// </summary>
        public IAsyncRelayCommand LoadMoreCommand => _loadMoreCommand ??= new AsyncRelayCommand(
            LoadMoreAsync,
            () => !IsTaskItemActionExecuting);

        public bool IsTaskItemActionExecuting
        {
            get => _isTaskItemActionExecuting;
            set
            {
                // Skips unchanged values, so the command is notified only on real transitions
                // between false and true.
                if (_isTaskItemActionExecuting == value)
                {
                    return;
                }

                _isTaskItemActionExecuting = value;
                // Makes the load-more footer re-query CanExecute, so its button turns off or back
                // on.
                LoadMoreCommand.NotifyCanExecuteChanged();
            }
        }

        public ToDoListView(ToDoListViewModel viewModel)
            : base(viewModel)
        {
            // Both services come from the application container, not from the constructor. The
            // view model passed in is the only injected dependency.
            _busyIndicatorService = AppContext.GetService<IBusyIndicatorService>();
            _pageNavigationService = AppContext.GetService<IPageNavigationService>();

            // Bindings built in Render mostly name an explicit source. This context serves any
            // binding that does not.
            BindingContext = viewModel;

            // The full tree is built once here. Every later update flows through bindings and
            // commands.
            Content = Render();
        }

        /// <summary>
        /// Runs as async void because the override cannot return a Task. The list reloads every
        /// time the page appears.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await RefreshCommand.ExecuteAsync(null);
        }

        private View Render()
        {
            // The toolbar takes its natural height in row 0, and the filtered list fills the
            // remaining space in row 1.
            return new Grid
            {
                RowDefinitions = Rows.Define(Auto, Star),
                Children =
                {
                    RenderNavigationBar().Row(0),
                    RenderBody().Row(1),
                }
            };
        }

        private View RenderNavigationBar()
        {
            // The left button closes the view with a slide and is shown only while
            // ViewModel.CanGoBack is true. The right button is always hidden.
            return new Toolbar
                {
                    Title = AppStrings.ToDoListNavCaption,
                    Type = Toolbar.ToolbarType.Light,
                    TitleTextColor = StyleHelper.TextColor,
                    BackgroundColor = StyleHelper.NavigationBackgroundColor,
                    RightButtonVisible = false,
                    LeftButtonCommand = new AsyncRelayCommand(async _ =>
                        await ViewModel.CloseViewAsync(TransitionAnimation.Slide))
                }
                .FillHorizontal()
                .Bind(Toolbar.LeftButtonVisibleProperty, nameof(ViewModel.CanGoBack), source: ViewModel);
        }

        private View RenderBody()
        {
            // Joins the two tabs to the list. The selected tab follows ViewModel.Filter, and a tab
            // change runs this page's TabChangedCommand. IsLoading drives the layout's loading
            // state.
            var layout = new FilteredListViewLayout
                {
                    Filters = SetupTabs(),
                    ListView = RenderList()
                }.Fill()
                .Margin(0, 4)
                .Bind(FilteredListViewLayout.IsLoadingProperty, nameof(ViewModel.IsLoading),
                    source: ViewModel)
                .Bind(FilteredListViewLayout.SelectedFilterKeyProperty, nameof(ViewModel.Filter),
                    source: ViewModel)
                .Bind(FilteredListViewLayout.FilterChangedCommandProperty, nameof(TabChangedCommand), source: this);
            
            // Bind returns the same layout object, so overlay and layout are one instance. The
            // source is the TaskItems collection read at construction. A Count of 0 converts to
            // true and shows the current tab's empty-state content, while a Count of 3 gives
            // false.
            var overlay = layout
                .Bind(FilteredListViewLayout.ShowEmptyStateProperty,
                    nameof(ViewModel.TaskItems.Count),
                    convert: (int count) => count == 0,
                    source: ViewModel.TaskItems);

            // The add button sits as an overlay above the list, in the bottom-end corner.
            overlay.OverlayViews.Add(RenderFloatingActionButton());

            return overlay;
        }

        private View RenderFloatingActionButton()
        {
            return new MauiFloatingActionButton {ParentPage = this}
                .Bind(MauiFloatingActionButton.CommandProperty, nameof(AddCommand), source: this)
                .Bottom().End()
                .Margins(0, 0, 16, 16)
                .AutomationId("AddTaskButton");
        }

        /// <summary>
        /// Tab order is To Do first, then Done. Each spec carries its own key, caption and
        /// empty-state view.
        /// </summary>
        private ObservableCollection<ListViewFilterSpec> SetupTabs()
        {
            return new ObservableCollection<ListViewFilterSpec>
            {
                CreateTodoTab(),
                CreateDoneTab()
            };
        }

        private ListViewFilterSpec CreateTodoTab()
        {
            return new ListViewFilterSpec
                {
                    Content = new EmptyStateView
                        {
                            ImageSource = ImageSourceHelper.EmptyTaskListImage,
                            Title = AppStrings.TaskListEmptyStateToDoTitle,
                            Description = AppStrings.TaskListEmptyStateToDoDetailText,
                            LearnMoreCaption = AppStrings.TaskListEmptyStateLearnMoreText,
                            ChatBotWindowTitle = AppStrings.TaskListEmptyStateHelpArticleTitle,
                        }.Fill()
                        .Bind(EmptyStateView.LearnMoreLinkProperty, nameof(ViewModel.ToDoListHelpLink),
                            source: ViewModel),
                    FilterKey = TaskListFilter.ToDo,
                }.Bind(ListViewFilterSpec.CaptionProperty,
                    nameof(ViewModel.ToDoFilterCaption),
                    source: ViewModel);
        }

        /// <summary>
        /// Mirrors the To Do tab with the Done texts and caption. It shares the same help link
        /// binding and image.
        /// </summary>
        private ListViewFilterSpec CreateDoneTab()
        {
            return new ListViewFilterSpec
                {
                    Content = new EmptyStateView
                        {
                            ImageSource = ImageSourceHelper.EmptyTaskListImage,
                            Title = AppStrings.TaskListEmptyStateDoneTitle,
                            Description = AppStrings.TaskListEmptyStateDoneDetailText,
                            LearnMoreCaption = AppStrings.TaskListEmptyStateLearnMoreText,
                            ChatBotWindowTitle = AppStrings.TaskListEmptyStateHelpArticleTitle
                        }.Fill()
                        .Bind(EmptyStateView.LearnMoreLinkProperty, nameof(ViewModel.ToDoListHelpLink),
                            source: ViewModel),
                    FilterKey = TaskListFilter.Done,
                }.Bind(ListViewFilterSpec.CaptionProperty,
                    nameof(ViewModel.DoneFilterCaption),
                    source: ViewModel);
        }

        private View RenderList()
        {
            // Footer is bound to the page itself, so the footer slot holds a non-null value and
            // FooterTemplate is rendered. The footer's own bindings name explicit sources.
            _collectionView = new CollectionView
                {
                    ItemTemplate = new DataTemplate(CreateItemTemplate),
                    FooterTemplate = new DataTemplate(CreateListViewFooter)
                }.Fill()
                .Bind(ItemsView.ItemsSourceProperty, nameof(ViewModel.TaskItems), source: ViewModel)
                .Bind(StructuredItemsView.FooterProperty, Microsoft.Maui.Controls.Binding.SelfPath, source: this);

            // Pulling down on the wrapped list runs this page's RefreshCommand.
            return new RefreshLayout
                {
                    Content = _collectionView
                }.Fill()
                .Bind(RefreshLayout.RefreshCommandProperty, nameof(RefreshCommand), source: this);
        }

        /// <summary>
        /// LoadText is formatted only once, when the template is created. With a PageSize of 20 it
        /// uses 20 from then on, even if PageSize later changes. The footer is visible only while
        /// CanLoadMore is true.
        /// </summary>
        private View CreateListViewFooter()
        {
            return new ListLoadMoreView
                {
                    LoadText = string.Format(AppStrings.ShowNextTasks, ViewModel.PageSize),
                    LoadingText = AppStrings.Loading,
                }.Fill()
                .Bind(IsVisibleProperty, nameof(ViewModel.CanLoadMore), source: ViewModel)
                .Bind(ListLoadMoreView.LoadCommandProperty, nameof(LoadMoreCommand), source: this)
                .Bind(ListLoadMoreView.LoadCommandParameterProperty, nameof(ViewModel.Filter), source: this);
        }

        /// <summary>
        /// Each item's binding context is a TaskItemViewData. Bindings without a source read from
        /// that item, and SelfPath passes the whole item as the command parameter. The layout is a
        /// checkbox in column 0, the text block in column 1, and a 1-pixel separator across both
        /// columns at the bottom.
        /// </summary>
        private View CreateItemTemplate()
        {
            return new Grid
                {
                    ColumnDefinitions = Columns.Define(Auto, Star),
                    Children =
                    {
                        new MauiCheckBox()
                            .Size(26)
                            .Column(0)
                            .Top()
                            .FillHorizontal()
                            .Margins(12, 12, 6, 0)
                            .Bind(MauiCheckBox.IsCheckedProperty, nameof(TaskItemViewData.IsDone))
                            .Bind(ImageButton.CommandProperty, nameof(CompleteCommand), source: this)
                            .Bind(ImageButton.CommandParameterProperty, Microsoft.Maui.Controls.Binding.SelfPath)
                            .AutomationId("CheckBox"),
                        new Grid
                            {
                                RowDefinitions = Rows.Define(Auto, Auto, Auto),
                                ColumnDefinitions = Columns.Define(Star, Auto),

                                Children =
                                {
                                    new Label
                                        {
                                            // Row 0 shows the description. The staff line is
                                            // hidden for a sole trader or when no staff names are
                                            // present. The date line is hidden when its text is
                                            // null or empty, and a tag colour of 0 renders the tag
                                            // icon transparent.
                                            FontSize = 16,
                                            TextColor = StyleHelper.TextColor,
                                        }.Row(0).Column(0)
                                        .Margins(0, 0, 0, 6)
                                        .Bind(Label.TextProperty, nameof(TaskItemViewData.Description)),
                                    new Label
                                        {
                                            FontSize = 15,
                                            TextColor = StyleHelper.Graphite
                                        }.Row(1).Column(0)
                                        .Margins(0, 0, 0, 4)
                                        .Bind(Label.TextProperty, nameof(TaskItemViewData.StaffCaption))
                                        .Bind(IsVisibleProperty, nameof(TaskItemViewData.StaffCaption),
                                            convert: (string? assignedStaffNames) => !ViewModel.IsSoleTrader &&
                                                                          !string.IsNullOrEmpty(assignedStaffNames)),
                                    new Label
                                        {
                                            FontSize = 15,
                                            TextColor = StyleHelper.Graphite
                                        }.Row(2).Column(0)
                                        .Bind(Label.TextProperty, nameof(TaskItemViewData.DisplayDate))
                                        .Bind(IsVisibleProperty, nameof(TaskItemViewData.DisplayDate),
                                            convert: (string? date) => !string.IsNullOrEmpty(date)),
                                    new Image
                                        {
                                            Source = new FontImageSource
                                                {
                                                    FontFamily = "FontAwesomeSolid",
                                                    Glyph = "\uF02E",
                                                    Size = 20,
                                                }
                                                .Bind(FontImageSource.ColorProperty, nameof(TaskItemViewData.TagColor),
                                                    convert: (int color) => color == 0
                                                        ? Colors.Transparent
                                                        : StyleHelper.FromColorAsIntProperToSKColor(color).ToMauiColor())
                                        }.Column(1)
                                        .Row(0)
                                        .RowSpan(2)
                                        .Top()
                                        .FillHorizontal()
                                        .Margins(6, 0, 0, 0)
                                }
                            }.Column(1)
                            .Fill()
                            .BindTapGesture(nameof(EditCommand), commandSource: this, parameterPath: Microsoft.Maui.Controls.Binding.SelfPath)
                            .Paddings(6, 14, 16, 10),
                        new BoxView()
                            .ColumnSpan(2)
                            .Height(1)
                            .BackgroundColor(StyleHelper.Aluminium)
                            .Bottom()
                    }
                }.Fill()
                .BackgroundColor(StyleHelper.White);
        }

        /// <summary>
        /// The return value of ViewModel.NavigateBack decides whether the hardware back press
        /// counts as handled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return ViewModel.NavigateBack();
        }

        /// <summary>
        /// Reloads for the newly chosen tab, then jumps to the first item without animation so the
        /// tab opens at the top. The scroll is skipped on an empty list, because there is no item
        /// to scroll to.
        /// </summary>
        private async Task OnTabChangedAsync()
        {
            await RefreshCommand.ExecuteAsync(null);

            if (ViewModel.TaskItems.Any())
            {
                _collectionView.ScrollTo(ViewModel.TaskItems[0], null, ScrollToPosition.Start, false);
            }
        }

        private async Task OnCheckBoxTappedAsync(TaskItemViewData taskItem)
        {
            // A null parameter does nothing and leaves the load-more state untouched.
            if (taskItem == null)
            {
                return;
            }
            
            // Set before any change, so load-more stays disabled through the delay and the save.
            IsTaskItemActionExecuting = true;
            
            // Flips the bound IsDone value at once, so the checkbox reflects the tap before the
            // view model acts.
            taskItem.IsDone = !taskItem.IsDone;

            await Task.Delay(CheckBoxAnimationDelay);

            // The tab in force after the delay decides the action: To Do completes the task and
            // Done reopens it. The two checks are separate, so a filter matching neither does
            // nothing.
            if (ViewModel.Filter == TaskListFilter.ToDo)
            {
                await ViewModel.CompleteTaskAsync(taskItem);
            }

            if (ViewModel.Filter == TaskListFilter.Done)
            {
                await ViewModel.UnCompleteTaskAsync(taskItem);
            }
            
            // Re-enables load-more once the view model call has returned.
            IsTaskItemActionExecuting = false;
        }

        /// <summary>
        /// The refresh path shared by OnAppearing, tab changes and pull-to-refresh.
        /// </summary>
        private async Task RefreshAsync()
        {
            await ViewModel.RefreshAsync();
        }

        /// <summary>
        /// Runs only when LoadMoreCommand allows it, meaning no checkbox action is in progress.
        /// </summary>
        private async Task LoadMoreAsync()
        {
            await ViewModel.LoadMoreAsync();
        }

        private async Task OnAddAsync()
        {
            // A fresh detail view model with nothing loaded opens modally to create a new task.
            var viewModel = AppContext.GetViewModel<ToDoDetailViewModel>();
            await _pageNavigationService.ShowModalAsync(viewModel, TransitionAnimation.Slide);
        }

        private async Task OnEditAsync(TaskItemViewData taskItem)
        {
            if (taskItem == null)
            {
                return;
            }

            // Loads the tapped task by Id behind a busy indicator, which is hidden before
            // navigating. The detail view opens only if loading returns true; otherwise the user
            // stays on the list.
            var viewModel = AppContext.GetViewModel<ToDoDetailViewModel>();
            await _busyIndicatorService.ShowAsync(AppStrings.Loading);
            var result = await viewModel.LoadAsync(taskItem.Id);
            await _busyIndicatorService.HideAsync();
            if (result)
            {
                await _pageNavigationService.ShowModalAsync(viewModel, TransitionAnimation.Slide);
            }
        }
    }
}
