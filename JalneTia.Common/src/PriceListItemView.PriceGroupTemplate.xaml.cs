/*
 * Builds the row for one price group: a two-column grid with the group's description and markup
 * percentage on the left, a computed price and a fixed sell-price caption on the right, and a
 * divider underneath. The enclosing view is supplied through root before LoadDataTemplate runs.
 * The template finds it again by name and passes it to the price converter, so the price can
 * depend on the page as well as on the row's group.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace JalneTia
{
    public partial class PriceListItemView : MauiView<PriceListItemViewModel>
    {
        private sealed partial class PriceGroupTemplate
        {
            /// <summary>
            /// The page's own name scope holds it under "PriceListItem"; the nested scopes stay
            /// empty, as this template sits straight on the page.
            /// </summary>
            internal PriceListItemView root
            {
                // As an init accessor this can only be set during object initialization; if it is
                // never set, _scope0 stays null and the price converter gets no view.
                init { _scope0 = new NameScope(); _scope0.RegisterName("PriceListItem", value); }
            }

            private INameScope _scope0, _scope7, _scope47, _scope53, _scope211, _scope231;

            internal object LoadDataTemplate()
            {
                // Column 0 stretches and column 1 takes its widest label's width; the third row is
                // fixed at one unit to hold the divider.
                var grid = new Grid
                {
                    BackgroundColor = Colors.White,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Start,
                    Padding = new Thickness(12, 7, 12, 0),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)
                    },
                    RowDefinitions =
                    {
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(GridLength.Auto),
                        new RowDefinition(new GridLength(1))
                    }
                };

                // Each call creates a fresh scope, so every row registers BottomDividerLine
                // without clashing with other rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(grid, nameScope);

                var descriptionLabel = new Label
                {
                    TextColor = StyleHelper.TextColor,
                    FontSize = 18
                };
                descriptionLabel.SetBinding(Label.TextProperty, new Microsoft.Maui.Controls.Binding(nameof(PriceGroupEntity.Description)));
                grid.Children.Add(descriptionLabel);

                var markupLabel = new Label
                {
                    StyleClass = new List<string> { "DetailText" }
                };
                Grid.SetRow(markupLabel, 1);
                // The converter turns the markup decimal into text, using the percentage format
                // string passed as its parameter.
                markupLabel.SetBinding(Label.TextProperty, new Microsoft.Maui.Controls.Binding(
                    nameof(PriceGroupEntity.ProductMarkup),
                    Microsoft.Maui.Controls.BindingMode.OneWay,
                    new DecimalToStringConverter(),
                    AppStrings.PercentageMarkupFormat));
                grid.Children.Add(markupLabel);

                // Scopes are searched innermost first, nulls skipped, and the first match wins;
                // with only _scope0 set this yields the root view, or null if root was never
                // given.
                var outerScopes = new INameScope[] { _scope231, _scope211, _scope53, _scope47, _scope7, _scope0 };
                var priceListItem = outerScopes
                    .Where(scope => scope != null)
                    .Select(scope => scope.FindByName("PriceListItem"))
                    .FirstOrDefault(found => found != null);

                var priceLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = StyleHelper.TextColor,
                    FontSize = 18
                };
                Grid.SetColumn(priceLabel, 1);
                // Binding to "." hands the converter the whole price group rather than one
                // property, with the found view as its parameter.
                priceLabel.SetBinding(Label.TextProperty, new Microsoft.Maui.Controls.Binding(
                    ".",
                    Microsoft.Maui.Controls.BindingMode.OneWay,
                    new ProductMarkupPriceConverter(),
                    priceListItem));
                grid.Children.Add(priceLabel);

                var sellPriceLabel = new Label
                {
                    Text = AppStrings.SellPrice,
                    StyleClass = new List<string> { "DetailText" }
                };
                Grid.SetRow(sellPriceLabel, 1);
                Grid.SetColumn(sellPriceLabel, 1);
                grid.Children.Add(sellPriceLabel);

                var bottomDividerLine = new BoxView
                {
                    HeightRequest = 1,
                    BackgroundColor = StyleHelper.Aluminium
                };
                ((INameScope)nameScope).RegisterName("BottomDividerLine", bottomDividerLine);
                // StyleId falls back to the registered name only when none was assigned.
                if (bottomDividerLine.StyleId == null)
                    bottomDividerLine.StyleId = "BottomDividerLine";
                Grid.SetColumn(bottomDividerLine, 0);
                Grid.SetRow(bottomDividerLine, 2);
                // Spanning both columns makes the line run the full row width beneath both label
                // rows.
                Grid.SetColumnSpan(bottomDividerLine, 2);
                grid.Children.Add(bottomDividerLine);

                return grid;
            }
        }
    }
}
