/*
 * Builds in code the data template for the archived section's footer of the price list: a two-row
 * grid with a "load more" button above a "no items found" label. Each time the template is
 * realized its factory creates new controls. Their visibility, text and command all come from
 * bindings to PriceListViewModel property names, so the view model decides which element shows and
 * what a tap does.
 */
using AutoMapper;
using SkiaSharp;
using JalneTia.Common;
using JalneTia.Resources.Strings;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Mindscape.Raygun4Net;
using Microsoft.Maui.Controls.PlatformConfiguration;

namespace JalneTia;

[XamlFilePath("Pages/PriceList/PriceListView.xaml")]
public partial class PriceListView : MauiView<PriceListViewModel>
{
    private static DataTemplate CreateArchivedFooterTemplate()
    {
        // The lambda runs once per realized footer, so no control or name scope is shared between
        // instances.
        return new DataTemplate(() =>
        {
            var footerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            // No column definitions are added, so column 0 is the only column. Both rows are Auto
            // and size to their content.
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            footerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // A separate name scope per grid lets the button be registered under a fixed name
            // without clashing with other footer instances.
            var nameScope = new NameScope();
            NameScope.SetNameScope(footerGrid, nameScope);

            var loadMoreArchivedButton = new Button
            {
                AutomationId = "LoadMore",
                Text = AppStrings.LoadMore,
                FontSize = 15d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.Transparent,
                TextColor = StyleHelper.Blueprint
            };
            ((INameScope)nameScope).RegisterName("LoadMoreArchivedButton", loadMoreArchivedButton);
            // StyleId falls back to the registered name only if nothing has set it yet.
            if (loadMoreArchivedButton.StyleId == null)
            {
                loadMoreArchivedButton.StyleId = "LoadMoreArchivedButton";
            }
            Grid.SetColumn(loadMoreArchivedButton, 0);
            Grid.SetRow(loadMoreArchivedButton, 0);
            // These bindings have no Source, so they resolve against the BindingContext the footer
            // inherits. The nameof names must match properties on that context.
            loadMoreArchivedButton.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding(nameof(PriceListViewModel.IsLoadMoreArchivedVisible)));
            loadMoreArchivedButton.SetBinding(Button.CommandProperty, new Microsoft.Maui.Controls.Binding(nameof(PriceListViewModel.LoadMoreArchivedCommand)));
            footerGrid.Children.Add(loadMoreArchivedButton);

            var noItemsFoundLabel = new Label
            {
                AutomationId = "NoItemsFound",
                FontSize = 15d,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = StyleHelper.TextColor,
                BackgroundColor = Colors.Transparent,
                Margin = new Thickness(12d)
            };
            Grid.SetColumn(noItemsFoundLabel, 0);
            Grid.SetRow(noItemsFoundLabel, 1);
            // Text and visibility come from separate properties, so the message can change without
            // changing whether it shows.
            noItemsFoundLabel.SetBinding(Label.TextProperty, new Microsoft.Maui.Controls.Binding(nameof(PriceListViewModel.ArchivedEmptyOrNoMatch)));
            noItemsFoundLabel.SetBinding(VisualElement.IsVisibleProperty, new Microsoft.Maui.Controls.Binding(nameof(PriceListViewModel.ShowArchivedNoMatchMessage)));
            footerGrid.Children.Add(noItemsFoundLabel);

            return footerGrid;
        });
    }
}
