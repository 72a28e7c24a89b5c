/*
 * Builds one price list row in code: a numeric entry whose title, price and disabled state bind to
 * paths on its binding context.
 */
namespace JalneTia;

public partial class PriceListItemView : MauiView<PriceListItemViewModel>
{
    private static object LoadPriceEntryTemplate()
    {
        var priceEntry = new ListEntryNumeric();
        priceEntry.SetBinding(BaseListItem.TitleTextProperty, new Microsoft.Maui.Controls.Binding("PriceGroup.Description"));
        // TwoWay so that a price typed into the field is written back to UnitPrice.
        priceEntry.SetBinding(ListEntryNumeric.NumericTextProperty, new Microsoft.Maui.Controls.Binding("UnitPrice", Microsoft.Maui.Controls.BindingMode.TwoWay));
        // The row is disabled while the bound product is archived.
        priceEntry.SetBinding(BaseListItem.IsDisabledProperty, new Microsoft.Maui.Controls.Binding("Product.IsArchived"));
        priceEntry.Behaviors.Add(new ListEntryTextBehavior());
        return priceEntry;
    }
}
