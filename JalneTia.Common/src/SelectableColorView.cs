/*
 * Builds a page that lists colors as a grid of selectable cells under a toolbar and an optional
 * info hint. State and actions come from SelectableColorViewModel. The view works out each cell's
 * size from its own allocated width and stores it in a bindable property that every cell template
 * binds to, so a resize updates all cells at once. Closing, whether from the toolbar button or a
 * back press, is passed to the view model.
 */
using System.Windows.Input;
using CommunityToolkit.Maui.Markup;
using CommunityToolkit.Mvvm.Input;
using JalneTia.Common.Views.Common.Controls.Modern;

namespace JalneTia;

public class SelectableColorView : MauiView<SelectableColorViewModel>
{
    /// <summary>
    /// The command is created on first access and then reused, so the toolbar always binds to the
    /// same instance.
    /// </summary>
    private ICommand _closeCommand;
    public ICommand CloseCommand => _closeCommand ??= new RelayCommand(DismissView);

    /// <summary>
    /// Defaults to 30 until the first size allocation replaces it with a value computed from the
    /// width.
    /// </summary>
    public static readonly BindableProperty SelectorDimensionProperty = BindableProperty.Create(
        nameof(SelectorDimension), typeof(double), typeof(SelectableColorView), 30.0d,
        Microsoft.Maui.Controls.BindingMode.OneWay);

    public double SelectorDimension
    {
        get => (double)GetValue(SelectorDimensionProperty);
        set => SetValue(SelectorDimensionProperty, value);
    }

    public SelectableColorView(SelectableColorViewModel viewModel) : base(viewModel)
    {
        // The binding context is set before Render runs, so controls built there start out with
        // the view model as their context.
        BindingContext = viewModel;
        Content = Render();
    }

    public void DismissView()
    {
        ViewModel.DismissView();
    }

    /// <summary>
    /// Returning true marks the back press as handled, so default navigation does not run and
    /// dismissal goes through the view model instead.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        DismissView();
        return true;
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        // Subtracts one spacing gap per column plus one outer gap, then splits the rest evenly.
        // For example, width 360, spacing 10 and 4 per row gives (360 - 50) / 4 = 77.5.
        var adjustedWidth = (width - (ViewModel.ColorSpacing * (ViewModel.ColorsPerRow + 1))) / ViewModel.ColorsPerRow;
        SelectorDimension = adjustedWidth;
    }

    View Render()
    {
        var header = RenderToolbar();
        var infoBar = RenderInfoBar();
        var selector = RenderColorSelector();

        // A single star column with two auto rows lets the header and the info bar take only the
        // height they need, and the color grid fills the rest.
        var mainContainer = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Star)
            },
            RowDefinitions = 
            {
                new RowDefinition(GridLength.Auto), // Header
                new RowDefinition(GridLength.Auto), // Info bar
                new RowDefinition(GridLength.Star)  // Color selector
            }
        };

        mainContainer.Children.Add(header.Column(0).Row(0));
        mainContainer.Children.Add(infoBar.Column(0).Row(1));
        mainContainer.Children.Add(selector.Column(0).Row(2));

        return mainContainer;
    }

    JalneTia.Common.Views.Common.Controls.Modern.Toolbar RenderToolbar()
    {
        return new JalneTia.Common.Views.Common.Controls.Modern.Toolbar
        {
            Title = ViewModel.Caption,
            TitleTextColor = StyleHelper.TextColor,
            BottomBorderVisible = true,
            LeftButtonCommand = CloseCommand,
            RightButtonVisible = false
        }.FillHorizontal();
    }

    ListInfoHint RenderInfoBar()
    {
        // The view model is set as the binding context directly, so the text and visibility
        // bindings below resolve against it.
        return new ListInfoHint
        {
            BindingContext = ViewModel
        }
        .Bind(ListInfoHint.TextProperty, nameof(ViewModel.InfoText))
        .Bind(IsVisibleProperty, nameof(ViewModel.ShowInfoText))
        .FillHorizontal();
    }

    CollectionView RenderColorSelector()
    {
        var collectionView = new CollectionView
        {
            ItemsLayout = new GridItemsLayout(ViewModel.ColorsPerRow, ItemsLayoutOrientation.Vertical),
            ItemTemplate = CreateDataSelectorDataTemplate()
        };
        return collectionView.FillHorizontal().Bind(ItemsView.ItemsSourceProperty, nameof(ViewModel.ItemSelections), source: ViewModel);
    }

    DataTemplate CreateDataSelectorDataTemplate()
    {
        return new DataTemplate(() =>
        {
            // All cells share the same group name, which ties their selectors into one group. The
            // dimension binds to this view rather than to the item, so every cell follows the size
            // computed in OnSizeAllocated.
            var selector = new ColorSelector
                {
                    GroupName = "SelectableColorView"
                }
                .Bind(RadioButton.IsCheckedProperty, nameof(SelectableColorItemViewModel.IsSelected))
                .Bind(ColorSelector.DimensionProperty, nameof(SelectorDimension), source: this)
                .Bind(ColorSelector.ColorProperty, "Entity.Color");
            
            // The tap runs the page-level command on the view model, and the "." binding passes
            // the cell's own item as the command parameter.
            selector.GestureRecognizers.Add(
                new TapGestureRecognizer()
                    .Bind(TapGestureRecognizer.CommandProperty, nameof(SelectableColorViewModel.ColorSelectedCommand), source: ViewModel)
                    .Bind(TapGestureRecognizer.CommandParameterProperty, ".")
                );
            
            return selector;
        });
    }
}
