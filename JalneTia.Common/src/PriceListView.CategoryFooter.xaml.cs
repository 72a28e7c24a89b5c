/*
 * Builds the footer template for the category list: each instantiation creates a new grid holding
 * a load-more button and a no-match label, whose visibility, command and text come from bindings
 * on the grid's binding context.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;

namespace JalneTia
{
    public partial class PriceListView : MauiView<PriceListViewModel>
    {
		DataTemplate CreateLoadMoreCategoriesTemplate()
		{
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill
				};
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				// Each footer instance gets its own name scope, so the button's registered name
				// resolves inside that instance and cannot clash with other copies of the
				// template.
				var nameScope = new NameScope();
				NameScope.SetNameScope(grid, nameScope);

				var loadMoreButton = new Button
				{
					StyleId = "LoadMoreCategoriesButton",
					AutomationId = "LoadMore",
					Text = AppStrings.LoadMore,
					FontSize = 15d,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					BackgroundColor = Colors.Transparent,
					BorderColor = Colors.Transparent,
					TextColor = StyleHelper.Blueprint
				};
				((INameScope)nameScope).RegisterName("LoadMoreCategoriesButton", loadMoreButton);
				// The button and the label both sit in row 0, column 0, so their bound visibility
				// flags decide which one is seen, and the second auto row stays empty.
				Grid.SetColumn(loadMoreButton, 0);
				Grid.SetRow(loadMoreButton, 0);
				loadMoreButton.SetBinding(VisualElement.IsVisibleProperty, "IsLoadMoreCategoriesVisible");
				loadMoreButton.SetBinding(Button.CommandProperty, "LoadMoreCategoriesCommand");
				grid.Children.Add(loadMoreButton);

				var noMatchLabel = new Label
				{
					AutomationId = "NoItemsFound",
					FontSize = 15d,
					VerticalOptions = LayoutOptions.Center,
					HorizontalOptions = LayoutOptions.Center,
					TextColor = StyleHelper.TextColor,
					BackgroundColor = Colors.Transparent,
					Margin = new Thickness(12d)
				};
				Grid.SetColumn(noMatchLabel, 0);
				Grid.SetRow(noMatchLabel, 0);
				noMatchLabel.SetBinding(Label.TextProperty, "CategoryEmptyOrNoMatch");
				noMatchLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowCategoryNoMatchMessage");
				grid.Children.Add(noMatchLabel);

				return grid;
			});
		}
    }
}
