/*
 * Builds the row template for product groups: a tappable cell with a disclosure accessory, titled
 * with the group's Description and enabled only when its CanUpdate is true.
 */
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using JalneTia.Common.Pages.Common.Controls.Modern.CellViews;

namespace JalneTia
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PriceListView : MauiView<PriceListViewModel>
    {
        private DataTemplate CreateCategoryTemplate()
        {
            // The factory runs for each row created, so every cell gets its own OnCategoryTapped
            // subscription.
            return new DataTemplate(() =>
            {
                var category = new ListTextViewCell
                {
                    StyleId = "Category",
                    AccessoryViewType = AccessoryViewType.Disclosure
                };
                category.OnTapped += OnCategoryTapped;
                category.SetBinding(CellViewLayout.TitleTextProperty, new Microsoft.Maui.Controls.Binding(nameof(ProductGroupEntity.Description)));
                category.SetBinding(VisualElement.IsEnabledProperty, new Microsoft.Maui.Controls.Binding(nameof(ProductGroupEntity.CanUpdate)));

                // Wrapped in a ViewCell because the template must produce a Cell rather than a
                // bare view.
                return new ViewCell { View = category };
            });
        }
    }

}
