/*
 * Builds the MAUI view trees for the form screens: the form overview, a record's detail, a single
 * section and a list of records. Each public Build method creates a FormWrapperView with a
 * navigation bar, then passes a layout and a filling lambda to SetContentBuilderFunction, so the
 * children are added when the wrapper runs that lambda rather than during the Build call. Sections
 * and groups become tappable views whose handlers create a FormSectionDetailViewModel or
 * FormRecordListViewModel and push it onto the view model's Workspace. The same FormStateManager
 * and schema version are passed unchanged down every path.
 */
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Models.Forms;
using JalneTia.Models.Forms.Enumeration;
using Microsoft.Maui.Controls.Shapes;
using JalneTia.Common.Models.Forms.Miscellaneous;
using Path = Microsoft.Maui.Controls.Shapes.Path;
using SectionView = JalneTia.SectionView;
using iOS = Microsoft.Maui.Controls.PlatformConfiguration.iOS;
using SeparatorStyle = Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.SeparatorStyle;
using static Microsoft.Maui.Controls.PlatformConfiguration.iOSSpecific.ListView;

namespace JalneTia.Common.Forms;

/// <summary>
/// Holds no state other than the shared button height, so every builder call works only from its
/// arguments.
/// </summary>
public static class FormBuilder
{
    /// <summary>
    /// Shared height for the navigation bar buttons and their container, so toolbar, image and
    /// option buttons line up at 28 units.
    /// </summary>
    private const int _navbarButtonHeight = 28;

    /// <summary>
    /// The action buttons depend on permissions. CanUpdate and CanApprove together give Approve
    /// then Save. CanUpdate alone gives Save. An approved form that cannot be updated gives the
    /// email button. Otherwise the bar has only the option button and Cancel.
    /// </summary>
    public static FormWrapperView BuildFormOverviewView(FormOverviewView view, FormBody formBody,
        string formName)
    {
        var actionButtons = new List<View>();

        if (view.ViewModel.CanUpdate && view.ViewModel.CanApprove)
        {
            actionButtons.Add(CreateApproveButton(view, AppStrings.Approve));
        }

        if (view.ViewModel.CanUpdate)
        {
            actionButtons.Add(CreateActionButton(view, AppStrings.Save));
        }
        else if (view.ViewModel.IsFormApproved)
        {
            actionButtons.Add(CreateActionButton(view, AppStrings.EmailFormCaption));
        }

        // No back button is passed, so the bar falls back to a Cancel button in its first column.
        var formView = new FormWrapperView(
            CreateNavigationBar(view, null, actionButtons.ToArray(), CreateOptionButton(view)));

        // Stores the wrapper's scroll view on the view, giving the view direct access to it.
        view.MainScrollView = formView.ScrollView;

        var contentLayout = new VerticalStackLayout { Spacing = 0 }.FillHorizontal();

        // Nothing below runs yet; the wrapper decides when to invoke this lambda with
        // contentLayout.
        formView.SetContentBuilderFunction(contentLayout, layout =>
        {
            var section = new SectionView { TitleText = formName };
            // The help link row is added only when the form body carries a knowledge base URL.
            if (!string.IsNullOrEmpty(formBody.KnowledgeBaseArticleUrl))
            {
                section.Children.Add(BuildFillFormHelpLink(formBody.KnowledgeBaseArticleUrl));
            }
            // The assignment inside Add keeps a reference to the serial number row on the view. Of
            // the three header rows, only this one is editable, and only when the form can be
            // updated.
            section.Children.Add(view.SerialNumber = CreateFreeTextElement(AppStrings.SerialNumber,
                view.ViewModel.Form, nameof(view.ViewModel.Form.SerialNumber), view.ViewModel.CanUpdate));
            section.Children.Add(CreateFreeTextElement(AppStrings.EnteredBy, view.ViewModel.Form,
                nameof(view.ViewModel.Form.CreatedByName), false));
            // The format string is applied by the binding and renders the creation time as day,
            // abbreviated month name and four-digit year.
            section.Children.Add(CreateFreeTextElement(AppStrings.EnteredOn, view.ViewModel.Form,
                nameof(view.ViewModel.Form.DisplayCreatedOnTime), false, "{0:dd MMM yyyy}"));

            layout.Children.Add(section);

            // The 10-unit top margin separates the section list from the header section above it.
            var sections = new SectionView { TitleText = AppStrings.FormSections }.Margins(0, 10, 0, 0);

            foreach (var sectionElement in formBody.Sections)
            {
                // Each section becomes a tappable row that opens either its groups or its single
                // record list.
                sections.Children.Add(CreateSectionOuterViewView(view.ViewModel, sectionElement,
                    view.ViewModel.FormStateManager, formBody.SchemaVersion));
            }
            layout.Children.Add(sections);

            // Visibility is bound rather than set once, so it follows later changes to
            // CanViewActivityLog on the view model.
            var activityLogSection = CreateActivityLogSectionView(view).Bind(VisualElement.IsVisibleProperty, nameof(view.ViewModel.CanViewActivityLog), source: view.ViewModel);
            layout.Children.Add(activityLogSection);
        });

        return formView;
    }

    public static FormWrapperView BuildFormRecordDetailView(FormRecordDetailView view,
        FormRecord? formRecord, FormStateManager formStateManager, int schemaVersion)
    {
        // With update rights the bar shows Cancel (the null back button falls back to it) plus
        // Done. Without them it shows a back arrow and no action button.
        var titleLabel = view.ViewModel.TitleLabel;
        var canUpdateForm = formStateManager.CanUpdateForm;
        var doneActionButton = canUpdateForm ? CreateActionButton(view, AppStrings.Done) : null;
        var backButtonIfNoUpdate = canUpdateForm ? null : CreateBackButton(view);
        var navBar = CreateNavigationBarWithTitle(view,
            backButtonIfNoUpdate, actionButton: doneActionButton, title: titleLabel);

        var formView = new FormWrapperView(navBar);

        var contentLayout = new VerticalStackLayout { Spacing = 0 }
            .FillHorizontal();

        formView.SetContentBuilderFunction(contentLayout, layout =>
        {
            if (formRecord != null)
            {
                if (formRecord.Sections.Count > 1)
                {
                    // Labelled sections become tappable rows and unlabelled ones have their groups
                    // inlined. This flag controls the spacing between them.
                    var allSectionsHaveLabel = formRecord.Sections.All(s => !string.IsNullOrEmpty(s.Label));
                    for (int i = 0; i < formRecord.Sections.Count; i++)
                    {
                        var section = formRecord.Sections.ItemAtIndex(i);
                        // A section gets a bottom margin only if it is not the last one and at
                        // least one section lacks a label. For example, with labels "A", "" and
                        // "C", the first two get a margin and the last does not. If all three are
                        // labelled, none of them does.
                        var bottomMargin = i != formRecord.Sections.Count - 1 && !allSectionsHaveLabel;
                        if (string.IsNullOrEmpty(section.Label))
                        {
                            // Passing bottomMargin through means the last group of an inlined
                            // section is spaced only when the section itself is.
                            foreach (var groupElement in BuildGroupElements(view.ViewModel, section, formView, view.ViewModel.FormStateManager, schemaVersion, bottomMargin))
                            {
                                layout.Children.Add(groupElement);
                            }

                        }
                        else
                        {
                            layout.Children.Add(CreateSectionOuterViewView(view.ViewModel, section, view.ViewModel.FormStateManager, schemaVersion, bottomMargin));
                        }
                    }
                }
                else
                {
                    // One section, inline
                    var section = formRecord.Sections.First();
                    // With one section, every group, including the last, gets the 12-unit bottom
                    // margin.
                    foreach (var groupElement in BuildGroupElements(view.ViewModel, section, formView, view.ViewModel.FormStateManager, schemaVersion, true))
                    {
                        layout.Children.Add(groupElement);
                    }
                }

                // The delete button is appended after all section content and only appears when
                // the view model allows deletion.
                if (view.ViewModel.CanDelete)
                {
                    layout.Children.Add(CreateDeleteButton(() =>
                    {
                        view.ViewModel.Delete();
                    }));
                }
            }
        });

        return formView;
    }

    /// <summary>
    /// Cancel shares NavigationBackButtonPressed and the "Cancel" AutomationId with the back arrow,
    /// so UI tests and handlers treat both the same way.
    /// </summary>
    private static ToolbarButton CreateCancelButton<T>(IFormDetailView<T> view) where T : ViewModel
    {
        var cancelButton = new ToolbarButton
        {
            BackgroundColor = StyleHelper.Aluminium,
            TextColor = StyleHelper.TextColor,
            Text = AppStrings.Cancel
        }
        .Start()
        .CenterVertical();
        cancelButton.Clicked += view.NavigationBackButtonPressed;
        cancelButton.AutomationId = "Cancel";
        return cancelButton;
    }

    private static ImageButton CreateBackButton<T>(IFormDetailView<T> view) where T : ViewModel
    {
        // The image is cast with as, so a non-file image source leaves ImageSource null.
        var button = (new ImageButton { ImageSource = ImageSourceHelper.DarkBackButton as FileImageSource })
            .Start()
            .CenterVertical()
            .BackgroundColor(Colors.Transparent)
            .Height(_navbarButtonHeight);
        button.OnClicked += view.NavigationBackButtonPressed;
        button.AutomationId = "Cancel";
        return button;
    }

    private static View CreateOptionButton<T>(IFormDetailView<T> view) where T : ViewModel
    {
        var menuButton = new CompactButton
        {
            ImageSource = ImageSourceHelper.More as FileImageSource, CornerRadius = 4
        }
        .End()
        .CenterVertical()
        .BackgroundColor(StyleHelper.Aluminium)
        .Height(_navbarButtonHeight)
        .Padding(8, 0);
        // The lambda forwards both sender and arguments, so the view receives the button as
        // sender.
        menuButton.Clicked += (s, e) => view.OptionButtonPressed(s, e);
        menuButton.AutomationId = "Options";
        return menuButton;
    }

    /// <summary>
    /// The AutomationId is the label with its spaces removed; a label of "Save" gives "Save".
    /// </summary>
    private static ToolbarButton CreateActionButton<T>(IFormDetailView<T> view, string label) where T : ViewModel
    {
        var saveButton = new ToolbarButton
        {
            BackgroundColor = StyleHelper.Blueprint,
            TextColor = StyleHelper.LightTextColor,
            Text = label
        }
        .End()
        .CenterVertical()
        .Height(_navbarButtonHeight);
        // The null-conditional call makes a click do nothing if no view was supplied.
        saveButton.Clicked += (s, e) => view?.ActionButtonPressed(s, e);
        saveButton.AutomationId = StringHelper.RemoveSpaces(label);
        return saveButton;
    }

    /// <summary>
    /// Uses the LunchBox colour to stand apart from the Blueprint action buttons. Its AutomationId
    /// is fixed to "Approve" whatever the label.
    /// </summary>
    private static ToolbarButton CreateApproveButton<T>(IFormOverviewDetailView<T> view, string label)
        where T : ViewModel
    {
        var saveButton = new ToolbarButton
        {
            BackgroundColor = StyleHelper.LunchBox,
            TextColor = StyleHelper.LightTextColor,
            Text = label
        }
        .End()
        .CenterVertical()
        .Height(_navbarButtonHeight);
        saveButton.Clicked += (s, e) => view?.ApproveButtonButtonPressed(s, e);
        saveButton.AutomationId = "Approve";
        return saveButton;
    }

    /// <summary>
    /// A single full-width button whose Command calls the view's activity log handler. The caller
    /// controls the section's visibility through a binding.
    /// </summary>
    private static SectionView CreateActivityLogSectionView<T>(IFormOverviewDetailView<T> view)
        where T : ViewModel
    {
        return new SectionView
        {
            TitleText = AppStrings.ActivityLog,
            Children =
            {
                new Button
                {
                    CornerRadius = 6,
                    Command = new Command(view.ViewActivityLogButtonPressed)
                }
                .FillHorizontal()
                .BackgroundColor(StyleHelper.BlueprintMidTint)
                .TextColor(StyleHelper.Blueprint)
                .Text(AppStrings.ViewActivityLogEvents)
                .Height(44)
                .FontSize(18)
                .Margin(12)
            }
        }.FillHorizontal();
    }

    public static FormWrapperView BuildFormRecordListView(IFormDetailView<FormRecordListViewModel> view, FormRecordListElement recordList,
        FormStateManager formStateManager, int schemaVersion)
    {
        var titleLabel = view.ViewModel.TitleLabel;
        // From the configured minimum schema version onward, record detail pages are titled with
        // the record list's own label; older schemas reuse the page title.
        var recordTitleLabel = schemaVersion >= AppSettings.FormsInlineSectionsMinimumSchemaVersion
            ? recordList.Label : titleLabel;
        var navBar = CreateNavigationBarWithTitle(view,
            CreateBackButton(view), null, title: titleLabel);

        // The wrapper adds no scroll view because the ListView below provides its own scrolling.
        var formView = new FormWrapperView(navBar, addScrollView: false);

        // Row 0 (Auto) holds the add button; row 1 (Star) holds the list and the empty
        // placeholder, which share that row.
        var contentLayout = new Grid
        {
            RowDefinitions = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        }.FillVertical().FillHorizontal();

        formView.SetContentBuilderFunction(contentLayout, layout =>
        {
            // A null record list leaves the grid empty.
            if (recordList != null)
            {
                // A missing state manager counts as no update rights.
                if (formStateManager?.CanUpdateForm ?? false)
                {
                    var addButton = new Button
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        Text = recordList.AddButtonLabel,
                        TextColor = StyleHelper.Blueprint,
                        BackgroundColor = StyleHelper.BlueprintMidTint,
                        FontSize = 17,
                        HeightRequest = 44,
                        Margin = 12,
                        BindingContext = view.ViewModel
                    };
                    // The path resolves against the view model because BindingContext is set on
                    // the button, so the button hides when CanAdd turns false.
                    addButton.SetBinding(VisualElement.IsVisibleProperty, nameof(view.ViewModel.CanAdd));

                    addButton.Clicked += (s, e) =>
                        view.ViewModel.NavigateToFormRecordDetailView(recordTitleLabel, null);

                    layout.Children.Add(addButton.Column(0).Row(0));
                }
                else
                {
                    // The "no items" placeholder exists only in read-only mode. Its visibility is
                    // the inverse of HasItems, and it sits in the same grid row as the list.
                    var label = new Label
                    {
                        Text = AppStrings.NoItems,
                        TextColor = StyleHelper.PlaceholderTextColor,
                        HorizontalOptions = LayoutOptions.Center,
                        VerticalOptions = LayoutOptions.Center
                    };

                    var contentView = new ContentView
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        HeightRequest = 60,
                        Content = label,
                        BindingContext = view.ViewModel,
                    };
                    contentView.SetBinding(VisualElement.IsVisibleProperty, nameof(view.ViewModel.HasItems), converter: new InverseBoolConverter());


                    layout.Children.Add(contentView.Column(0).Row(1));
                }

                // RecycleElement reuses cells, so each cell's content must come entirely from
                // bindings, as in the template below.
                var listView = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    BindingContext = view.ViewModel,
                    HasUnevenRows = true,
                    Footer = "",
                    SelectionMode = ListViewSelectionMode.None,
                    SeparatorColor = StyleHelper.Aluminium,
                    BackgroundColor = Colors.Transparent,
                    ItemTemplate = new DataTemplate(() =>
                    {
                        // Each row stacks four labels: title and subtitle at size 17, detail and
                        // extra detail at size 15 in Zinc. Each label's visibility is bound to its
                        // property through HasValueConverter.
                        var itemGrid = new StackLayout
                        {
                            Spacing = 1,
                            Padding = new Thickness(15, 8),
                            BackgroundColor = StyleHelper.White
                        };

                        var labelTitle = new Label { FontSize = 17, TextColor = StyleHelper.Coal };
                        labelTitle.SetBinding(Label.TextProperty, nameof(FormRecordListItem.Title));
                        labelTitle.SetBinding(VisualElement.IsVisibleProperty, nameof(FormRecordListItem.Title), converter: new HasValueConverter());
                        itemGrid.Children.Add(labelTitle);

                        var labelSubtitle = new Label { FontSize = 17, TextColor = StyleHelper.Coal };
                        labelSubtitle.SetBinding(Label.TextProperty, nameof(FormRecordListItem.Subtitle));
                        labelSubtitle.SetBinding(VisualElement.IsVisibleProperty, nameof(FormRecordListItem.Subtitle), converter: new HasValueConverter());
                        itemGrid.Children.Add(labelSubtitle);

                        var labelDetail = new Label { FontSize = 15, TextColor = StyleHelper.Zinc };
                        labelDetail.SetBinding(Label.TextProperty, nameof(FormRecordListItem.Detail));
                        labelDetail.SetBinding(VisualElement.IsVisibleProperty, nameof(FormRecordListItem.Detail), converter: new HasValueConverter());
                        itemGrid.Children.Add(labelDetail);

                        var labelExtraDetail = new Label { FontSize = 15, TextColor = StyleHelper.Zinc };
                        labelExtraDetail.SetBinding(Label.TextProperty, nameof(FormRecordListItem.ExtraDetail));
                        labelExtraDetail.SetBinding(VisualElement.IsVisibleProperty, nameof(FormRecordListItem.ExtraDetail), converter: new HasValueConverter());
                        itemGrid.Children.Add(labelExtraDetail);

                        return new ViewCell
                        {
                            View = itemGrid
                        };
                    })
                };

                // An iOS-specific setting that makes separators span the full row width.
                listView.On<iOS>().SetSeparatorStyle(SeparatorStyle.FullWidth);
                // Items come from ListItems on the view model, the list's BindingContext.
                listView.SetBinding(ListView.ItemsSourceProperty, path: nameof(view.ViewModel.ListItems));

                // When a list record is tapped navigate to the associated sub form page.
                listView.ItemTapped += (s, e) =>
                {
                    // The tapped item's Record is passed on. If the item is not a
                    // FormRecordListItem, null is passed, as with the add button.
                    view.ViewModel.NavigateToFormRecordDetailView(recordTitleLabel, (e.Item as FormRecordListItem)?.Record);
                };
                layout.Children.Add(listView.Column(0).Row(1));
            }
        });

        return formView;
    }

    /// <summary>
    /// Places the back or Cancel button in column 0 and a right-aligned button container in column
    /// 2. A supplied back button keeps its own grid position, which defaults to column 0, row 0.
    /// </summary>
    private static GridNavigationBarNoTitle CreateNavigationBar<T>(IFormDetailView<T> view,
        View backButton = null, View[] actionButtons = null, View optionButton = null) where T : ViewModel
    {
        var navBar = new GridNavigationBarNoTitle
        {
            BackgroundColor = StyleHelper.White,
            BottomBorderVisible = false
        }.FillHorizontal().Padding(15, 0);
        navBar.Children.Add(backButton ?? CreateCancelButton(view).Column(0).Row(0));
        var buttonsContainer = new HorizontalStackLayout { Spacing = 4 }
            .Column(2).Row(0)
            .CenterVertical()
            .End()
            .Height(_navbarButtonHeight);
        // The option button is added first, so it sits to the left of any action buttons, which
        // follow in array order.
        if (optionButton != null)
        {
            buttonsContainer.Children.Add(optionButton);
        }

        if (actionButtons != null && actionButtons.Any())
        {
            actionButtons.ForEach(actionButton => buttonsContainer.Children.Add(actionButton));
        }

        navBar.Children.Add(buttonsContainer);

        return navBar;
    }

    /// <summary>
    /// Like CreateNavigationBar, but with a title and at most one action button, placed directly in
    /// column 2.
    /// </summary>
    private static GridNavigationBar CreateNavigationBarWithTitle<T>(IFormDetailView<T> view,
        View backButton = null, View actionButton = null, string title = null) where T : ViewModel
    {
        var navBar = new GridNavigationBar
        {
            BackgroundColor = StyleHelper.White,
            BottomBorderVisible = false,
            TitleTextColor = StyleHelper.TextColor,
            Title = title
        }.Padding(15, 0).FillHorizontal();
        navBar.Children.Add(
            backButton ?? CreateCancelButton(view).Column(0).Row(0));
        if (actionButton != null)
        {
            navBar.Children.Add(actionButton.Column(2).Row(0));
        }
        return navBar;
    }

    private static FormSectionElementView CreateSectionOuterViewView(ViewModel viewModel, FormSectionElement section,
        FormStateManager formStateManager, int schemaVersion, bool bottomMargin = false)
    {
        var element = new FormSectionElementView(section)
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.Start
        };

        var navigateToGroup = false;
        // Only a section whose sole group is a RecordList jumps straight to the record list. A
        // section with two groups, or one default group, opens the section detail page instead.
        if (section.Groups.Count == 1)
        {
            navigateToGroup = section.Groups.First().FormGroupTypeEnum == FormGroupType.RecordList;
        }

        // Each tap builds a new view model from the captured section, state manager and schema
        // version, so nothing is reused between taps.
        void Navigate()
        {
            if (navigateToGroup)
            {
                var formGroup = section.Groups.First();
                new FormRecordListViewModel(viewModel.Workspace, formGroup, section.Label,
                    formStateManager, schemaVersion).PushViewOnToWorkspace();
            }
            else
            {
                new FormSectionDetailViewModel(viewModel.Workspace, section, formStateManager,
                    schemaVersion).PushViewOnToWorkspace();
            }
        }

        element.TapCommand = new RelayCommand(Navigate);

        if (bottomMargin)
        {
            // Bottom spacing of 12 units matches the spacing used between group views.
            element.Margin = new Thickness(0, 0, 0, 12);
        }

        return element;
    }

    public static FormWrapperView BuildSectionView(IFormDetailView<FormSectionDetailViewModel> view,
        FormSectionElement sectionElement, FormStateManager formStateManager, int schemaVersion)
    {
        // Section pages always show a back arrow titled with the section label and have no action
        // button.
        var formView = new FormWrapperView(CreateNavigationBarWithTitle(view, CreateBackButton(view),
            title: sectionElement.Label));

        var contentLayout = new VerticalStackLayout { Spacing = 0 }
            .Fill();

        formView.SetContentBuilderFunction(contentLayout, layout =>
        {
            // Single section, inline
            foreach (var groupElement in BuildGroupElements(view.ViewModel, sectionElement, formView, formStateManager, schemaVersion, bottomMargin: true))
            {
                layout.Children.Add(groupElement);
            }
        });

        return formView;
    }

    /// <summary>
    /// Group margins follow one rule. With bottomMargin true, every group gets 12 units at the
    /// bottom. With it false, all but the last do; for three groups, only the first two.
    /// </summary>
    private static IEnumerable<View> BuildGroupElements(ViewModel viewModel,
        FormSectionElement sectionElement, FormWrapperView formView, FormStateManager formStateManager, int schemaVersion, bool bottomMargin = true)
    {
        try
        {
            // All groups are converted before any are returned, so an unsupported element discards
            // the whole section's views, not just the failing group.
            var groupViews = ConvertGroupElementToGroupView(viewModel, sectionElement, formStateManager, schemaVersion);
            var groupViewsList = new List<View>();
            for (int i = 0; i < groupViews.Count; i++)
            {
                var groupView = groupViews.ItemAtIndex(i);
                var isLast = i == groupViews.Count - 1;
                if (bottomMargin || !isLast)
                {
                    groupView.Margin = new Thickness(0, 0, 0, 12);
                }
                groupViewsList.Add(groupView);
            }
            return groupViewsList;
        }
        catch (FormElementNotSupportedException)
        {
            // The user is told to upgrade the app, and an empty sequence is returned so the caller
            // adds nothing.
            ServiceManager.Current.UserInterfaceService.Alert(
                AppStrings.UpgradeAppToUseFormMessage);
            return Array.Empty<View>();
        }

    }

    private static List<View> ConvertGroupElementToGroupView(ViewModel viewModel,
        FormSectionElement sectionElement, FormStateManager formStateManager, int schemaVersion)
    {
        var groupViews = new List<View>();
        foreach (var group in sectionElement.Groups)
        {
            // Default groups become group views filled with entry elements from
            // FormElementFactory. RecordList groups become tappable list rows. Groups of any other
            // type produce no view.
            if (group.FormGroupTypeEnum == FormGroupType.Default)
            {
                var groupView = new FormGroupElementView(group.Label);
                foreach (var element in group.Elements)
                {
                    // Each element's entry view shares the same state manager, so edits go through
                    // one manager per form.
                    var entryElement = FormElementFactory.CreateEntryElement(element, formStateManager);
                    groupView.AddElement(entryElement);
                }

                groupViews.Add(groupView);
            }
            else if (group.FormGroupTypeEnum == FormGroupType.RecordList)
            {
                if (string.IsNullOrEmpty(group.Label))
                {
                    // This writes into the model group, so the fallback label also becomes the
                    // title passed to the record list page below.
                    group.Label = sectionElement.Label;
                }

                var recordListView = new FormRecordListElementView(group);
                // Each tap creates and pushes a new record list view model for this group.
                recordListView.OnTapped += (s, e) =>
                    new FormRecordListViewModel(viewModel.Workspace, group, group.Label,
                        formStateManager, schemaVersion).PushViewOnToWorkspace();

                groupViews.Add(recordListView);
            }
        }

        return groupViews;
    }

    private static FormFreeTextElementView CreateFreeTextElement(string label, object bindingContext, string bindPath,
        bool canUpdate = true, string stringFormat = null)
    {
        // The row binds one way from bindingContext at bindPath; edits made in the row are not
        // written back by this binding.
        var freeTextElement = new FormFreeTextElementView
        {
            TitleText = label,
            BindingContext = bindingContext,
            CanUpdate = canUpdate
        };
        freeTextElement.SetBinding(BaseListItem.DetailTextProperty, path: bindPath, Microsoft.Maui.Controls.BindingMode.OneWay,
            stringFormat: stringFormat);
        freeTextElement.Behaviors.Add(new ListEntryTextBehavior());
        // Uses the same spaces-removed AutomationId scheme as the action buttons.
        freeTextElement.AutomationId = StringHelper.RemoveSpaces(label);
        return freeTextElement;
    }

    private static Button CreateDeleteButton(Action clickHandler)
    {
        var deleteButton = new Button
        {
            Text = AppStrings.Delete,
            BackgroundColor = StyleHelper.Laser,
            TextColor = StyleHelper.LightTextColor,
            FontSize = 17,
            Margin = 12
        };

        // The null-conditional invoke makes a null handler leave the button inert.
        deleteButton.Clicked += (s, e) => clickHandler?.Invoke();

        return deleteButton;
    }

    /// <summary>
    /// The tap command runs OpenUrlAsync for the given URL.
    /// </summary>
    public static View BuildFillFormHelpLink(string url)
    {
        return new ListHelpView
        {
            TitleText = AppStrings.FormHowToFillHelp,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            TapCommand = new Command(async () => await OpenUrlAsync(url))
        };
    }

    private static Task OpenUrlAsync(string url)
    {
        // The catch covers exceptions thrown before a task is returned, such as a malformed string
        // rejected by the Uri constructor. These are passed to ExceptionHelper, and a completed
        // task is returned so the awaiting command continues.
        try
        {
            return Browser.Default.OpenAsync(new Uri(url), BrowserLaunchMode.SystemPreferred);
        }
        catch (Exception ex)
        {
            ExceptionHelper.HandleException(ex);
            return Task.CompletedTask;
        }
    }
}
