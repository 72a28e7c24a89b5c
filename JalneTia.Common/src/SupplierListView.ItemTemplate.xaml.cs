/*
 * Builds the row template for a supplier list: each row binds its fields to the supplier item it
 * shows and reads the current selection from the enclosing SupplierListView's view model.
 */
using Microsoft.Maui.Controls;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Suppliers;

namespace JalneTia;

public partial class SupplierListView : MauiView<SupplierListViewModel>
{
    private static DataTemplate CreateSupplierItemTemplate()
    {
        // The factory lambda runs once per realised row, so every row gets its own view, bindings
        // and behavior instance.
        return new DataTemplate(() =>
        {
            var itemView = new SupplierListItemView();

            // Paths without a source resolve against the row's BindingContext, the supplier item
            // itself.
            itemView.SetBinding(BaseListItemEntityView.KeyProperty, new Microsoft.Maui.Controls.Binding(nameof(SupplierEntity.Id)));
            // FindAncestor walks up the visual tree to the nearest SupplierListView, so every row
            // shares one selected id while keeping its own key.
            itemView.SetBinding(BaseListItemEntityView.SelectedKeyProperty, new Microsoft.Maui.Controls.Binding(
                "ViewModel.SelectedSupplierId",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SupplierListView))));
            itemView.SetBinding(SupplierListItemView.NameProperty, new Microsoft.Maui.Controls.Binding(nameof(SupplierEntity.SupplierName)));
            itemView.SetBinding(SupplierListItemView.ContactNameProperty, new Microsoft.Maui.Controls.Binding(nameof(SupplierEntity.Contact)));
            // OneWay means values flow only from the item's formatted address into the view, never
            // back.
            itemView.SetBinding(SupplierListItemView.PhysicalAddressProperty, new Microsoft.Maui.Controls.Binding(nameof(SupplierEntity.FormattedPhysicalAddress), Microsoft.Maui.Controls.BindingMode.OneWay));
            itemView.SetBinding(SupplierListItemView.PhoneNumberProperty, new Microsoft.Maui.Controls.Binding(nameof(SupplierEntity.PhoneNumber)));

            itemView.Behaviors.Add(new ResizeListItemBehavior
            {
                ResizablePropertyNames = ResizableListItemPropertyNames
            });

            // ViewCell hosts the custom view as the cell's content.
            return new ViewCell { View = itemView };
        });
    }
}
