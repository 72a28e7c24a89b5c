/*
 * Builds the footer shown under the price list, a two-row grid with a transparent "load more"
 * button above a centred message label. Both controls take their text, visibility and command from
 * bindings whose paths name members of PriceListViewModel, so they resolve against whatever
 * binding context the grid receives. No state is kept between calls.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using Mellatra.Core.Models;

namespace JalneTia;

public partial class PriceListView : MauiView<PriceListViewModel>
{
    /// <summary>
    /// Each call creates a fresh grid with its own controls and name scope and returns it typed as
    /// object.
    /// </summary>
    internal static object LoadDataTemplate()
    {
        var loadMoreRow = new RowDefinition();
        loadMoreRow.Height = GridLength.Auto;
        RowDefinition messageRow = new RowDefinition();
        messageRow.Height = GridLength.Auto;
        var grid = new Grid();
        // The grid gets its own name scope so the button's registered name can be looked up from
        // the grid.
        INameScope nameScope = new NameScope();
        NameScope.SetNameScope(grid, nameScope);
        var button = new Button();
        nameScope.RegisterName("LoadMoreButton", button);
        if (button.StyleId is null)
        {
            button.StyleId = "LoadMoreButton";
        }
        var label = new Label();
        grid.HorizontalOptions = LayoutOptions.Fill;
        grid.VerticalOptions = LayoutOptions.Fill;
        grid.RowDefinitions.Add(loadMoreRow);
        grid.RowDefinitions.Add(messageRow);
        button.AutomationId = "LoadMore";
        button.SetValue(Grid.ColumnProperty, 0);
        // Row 0 is the first auto-height row, so the button sits above the label placed in row 1.
        button.SetValue(Grid.RowProperty, 0);
        button.Text = AppStrings.LoadMore;
        button.FontSize = 15;
        button.VerticalOptions = LayoutOptions.Center;
        button.HorizontalOptions = LayoutOptions.Center;
        button.SetBinding(VisualElement.IsVisibleProperty, nameof(PriceListViewModel.IsLoadMoreVisible));
        button.BackgroundColor = Colors.Transparent;
        button.BorderColor = Colors.Transparent;
        button.TextColor = StyleHelper.Blueprint;
        // Tapping the button runs LoadMoreCommand from the binding context.
        button.SetBinding(Button.CommandProperty, nameof(PriceListViewModel.LoadMoreCommand));
        grid.Children.Add(button);
        label.AutomationId = "NoItemsFound";
        label.SetValue(Grid.ColumnProperty, 0);
        label.SetValue(Grid.RowProperty, 1);
        label.SetBinding(Label.TextProperty, nameof(PriceListViewModel.PriceListEmptyOrNoMatch));
        label.FontSize = 15;
        label.VerticalOptions = LayoutOptions.Center;
        label.HorizontalOptions = LayoutOptions.Center;
        // The label's visibility is bound separately from the button's, so either, both or neither
        // may show.
        label.SetBinding(VisualElement.IsVisibleProperty, nameof(PriceListViewModel.ShowPriceListNoMatchMessage));
        label.TextColor = StyleHelper.TextColor;
        label.BackgroundColor = Colors.Transparent;
        label.Margin = new Thickness(12);
        grid.Children.Add(label);
        return grid;
    }
}
