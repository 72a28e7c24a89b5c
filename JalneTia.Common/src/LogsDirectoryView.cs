/*
 * A MAUI page that lists the entries of one log directory, taken from its view model, in three
 * rows: a toolbar, a list, and a footer that shows the current directory path. Each time the page
 * appears it asks the view model to load its CurrentDirectory. Tapping a folder sets that path on
 * a view model resolved from the service container and shows it modally. Tapping a file opens the
 * platform's document viewer options on Android and navigates to a document viewer page elsewhere.
 * The hardware back button and the toolbar's left button both close the view with a slide.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Models.Loggers;
using JalneTia.Common.Views.Common.Controls.Modern;
using Mellatra.Core.Infrastructure.Devices.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Models.Enumerations;

namespace JalneTia;

public class LogsDirectoryView : MauiView<LogsDirectoryViewModel>
{
    #region Constructors

    /// <summary>
    /// These are resolved once in the constructor and used by OpenFile; OpenFolder resolves its own
    /// navigation service instead.
    /// </summary>
    private readonly IPageNavigationService _navigationService;
    private readonly IDeviceInfoService _deviceInfoService;
    private readonly IDocumentViewerService _documentViewerService;

    public LogsDirectoryView(LogsDirectoryViewModel viewModel)
        : base(viewModel)
    {
        _navigationService = AppContext.GetService<IPageNavigationService>();
        _deviceInfoService = AppContext.GetService<IDeviceInfoService>();
        _documentViewerService = AppContext.GetService<IDocumentViewerService>();
        // The content tree is built once here; its controls bind to ViewModel, so later property
        // changes update them without rebuilding.
        Render();
    }

    #endregion Constructors

    #region Methods - Overrides

    protected override void OnAppearing()
    {
        base.OnAppearing();
        // This runs on every appearance, so when the page becomes visible again the list is
        // reloaded for the same CurrentDirectory.
        ViewModel.NavigateToFolder(ViewModel.CurrentDirectory);
    }

    protected override bool OnBackButtonPressed()
    {
        // The base result is discarded, and returning true marks the back press as handled, so
        // MAUI's default pop does not run and closing is left to CloseView.
        base.OnBackButtonPressed();
        ViewModel.CloseView(TransitionAnimation.Slide);
        return true;
    }

    #endregion Methods - Overrides

    #region Methods - Rendering

    private void Render()
    {
        // The Auto rows size to the toolbar and the footer, and the Star row gives the list all
        // the remaining height.
        var content = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star}
            },

            RowDefinitions = new RowDefinitionCollection {
                new RowDefinition { Height = GridLength.Auto},
                new RowDefinition { Height = GridLength.Star},
                new RowDefinition { Height = GridLength.Auto}
            },

            Children =
            {
                CreateNavigationBar().Column(0).Row(0),
                CreateListView().Column(0).Row(1),
                CreateFooter().Column(0).Row(2)
            }
        };

        BackgroundColor = Colors.White;
        Content = content;
    }

    private View CreateNavigationBar()
    {
        // The left button's command does the same close as OnBackButtonPressed, so both exits
        // behave alike.
        return new Toolbar
        {
            BindingContext = ViewModel,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Start,
            Title = "Logs",
            BackgroundColor = Colors.White,
            LeftButtonVisible = true,
            RightButtonVisible = false,
            Type = Toolbar.ToolbarType.Light,
            LeftButtonCommand = new RelayCommand(() => ViewModel.CloseView(TransitionAnimation.Slide))
        };
    }

    private View CreateFooter()
    {
        // The first row is fixed at 1 unit high to hold a separator line, and the second row sizes
        // to the wrapped path label.
        return new Grid
        {
            BindingContext = ViewModel,
            ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star}
            },

            RowDefinitions = new RowDefinitionCollection {
                new RowDefinition { Height = 1},
                new RowDefinition { Height = GridLength.Auto},
            },

            Children =
            {
                new BoxView
                {
                    // This thin gray line is the only visual border between the list and the
                    // footer.
                    BackgroundColor = Colors.LightGray,
                    HeightRequest = 1
                }.Column(0).Row(0),

                new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(16, 8),
                    FontSize = 11,
                    TextColor = Colors.LightSlateGray,
                    LineBreakMode = LineBreakMode.WordWrap,
                }.Bind(Label.TextProperty, nameof(LogsDirectoryViewModel.CurrentDirectory)).Column(0).Row(1)
            }
        };
    }

    private ListView CreateListView()
    {
        // RecycleElement reuses cells while scrolling, so each cell must take all of its content
        // from bindings, as LogDirectoryItemViewCell does. HasUnevenRows lets the two-line cells
        // set their own height. SelectionMode None keeps a tapped row from staying highlighted,
        // because taps are handled through ItemTapped alone.
        var listView = new ListView(ListViewCachingStrategy.RecycleElement)
        {
            BindingContext = ViewModel,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            SelectionMode = ListViewSelectionMode.None,
            HasUnevenRows = true,
        }.Bind(ListView.ItemsSourceProperty, nameof(LogsDirectoryViewModel.DirectoryItems));

        listView.ItemTemplate = new DataTemplate(typeof(LogDirectoryItemViewCell));

        listView.ItemTapped += (_, args) =>
        {
            // Tapped items of any other type are ignored.
            if (args.Item is not LogDirectoryItem directoryItem)
                return;

            // Any ItemType other than Folder is opened as a file.
            if (directoryItem.ItemType == LogDirectoryItemType.Folder)
                OpenFolder(directoryItem.Path);
            else
                OpenFile(directoryItem.Path);
        };

        return listView;
    }

    #endregion Methods - Rendering

    #region Methods - Event Handlers

    private void OpenFolder(string path)
    {
        var logsView = AppContext.GetService<LogsDirectoryViewModel>();
        var navigationService = AppContext.GetService<IPageNavigationService>();

        // The path is set before ShowModal, so when the shown page appears its OnAppearing loads
        // this folder rather than the previous one.
        logsView.CurrentDirectory = path;

        navigationService.ShowModal(logsView, TransitionAnimation.Slide);
    }

    private void OpenFile(string path)
    {
        // On Android the options menu handles the file, and the early return skips the in-app
        // viewer.
        if (_deviceInfoService.GetOperatingSystemName() == OperatingSystems.Android)
        {
            _documentViewerService.PresentDocumentViewerOptionsMenu(filePath: path);
            return;
        }

        // The title is the last path segment; for example, "logs/app.log" gives "app.log".
        var title = Path.GetFileName(path);
        var documentViewerViewModel = new DocumentViewerViewModel(ViewModel.Workspace, path, title)
        {
            DeleteDocumentOnClose = false
        };

        // The viewer is pushed within the same workspace as this page's view model.
        _navigationService.NavigateTo(documentViewerViewModel, workspace: ViewModel.Workspace, TransitionAnimation.Slide);
    }

    #endregion Methods - Event Handlers

    #region Classes

    /// <summary>
    /// The DataTemplate creates this cell, and its grid binds to the LogDirectoryItem that the list
    /// assigns as its BindingContext.
    /// </summary>
    private class LogDirectoryItemViewCell : ViewCell
    {
        #region Constructors

        public LogDirectoryItemViewCell()
        => Render();

        #endregion Constructors

        #region Methods - Rendering

        private void Render()
        {
            // The icon spans both rows in the Auto column, while the Star column holds the name,
            // tail-truncated on one line, above the creation time. The time uses the "s" sortable
            // format, yyyy-MM-ddTHH:mm:ss.
            View = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(16, 8),
                ColumnSpacing = 8,

                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition { Width = GridLength.Auto},
                    new ColumnDefinition { Width = GridLength.Star}
                },

                RowDefinitions = new RowDefinitionCollection {
                    new RowDefinition { Height = GridLength.Auto},
                    new RowDefinition { Height = GridLength.Auto}
                },

                Children = {
                    new FontImage {
                        // The glyph is chosen from ItemType: Folder and File get their icons, and
                        // any other value shows "?".
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        GlyphColor = Colors.Black,
                        GlyphSize = 16,
                        GlyphFontFamily = FontImageSourceType.FontAwesomeThin,
                    }.Bind(FontImage.GlyphProperty, convert: (LogDirectoryItemType type) => type switch
                    {
                        LogDirectoryItemType.Folder => FontAwesomeThin.Folder,
                        LogDirectoryItemType.File => FontAwesomeThin.File,
                        _ => "?"
                    }, getter: (LogDirectoryItem item) => item.ItemType).Column(0).Row(0).RowSpan(2),

                    new Label
                    {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        LineBreakMode = LineBreakMode.TailTruncation,
                        TextColor = Colors.Black,
                        FontSize = 18,
                    }.Bind(Label.TextProperty, nameof(LogDirectoryItem.DisplayName)).Column(1).Row(0),

                    new Label {
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Colors.Gray,
                        FontSize = 14,
                    }.Bind(Label.TextProperty, convert: (DateTime createdOn) => createdOn.ToString("s") ?? "-", getter: (LogDirectoryItem item) => item.CreatedOn).Column(1).Row(1)
                }
            };
        }

        #endregion Methods - Rendering
    }

    #endregion Classes
}
