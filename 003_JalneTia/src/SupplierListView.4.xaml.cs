using Microsoft.Maui.Controls;
using Shared.Common.Pages.Forms.Common.Pages;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Suppliers;

namespace JalneTia;

public partial class SupplierListView : MauiView<SupplierListViewModel>
{
    public SupplierListView (SupplierEntity[]? suppliers = null)
    {
        InitializeComponent();

        // Registers the same property names each row's ResizeListItemBehavior uses, so page and
        // rows resize the same properties.
        Responsive.RegisterResizableProperties(this, ResizableListItemPropertyNames);
    }

    /// <summary>
    /// Builds the row template for the supplier list; each row wraps a SupplierListItemView in a
    /// ViewCell so the list can host it.
    /// </summary>
    private static DataTemplate CreateSupplierItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var itemView = new SupplierListItemView();

            itemView.SetBinding(BaseListItemEntityView.KeyProperty, new Binding(nameof(SupplierEntity.Id)));
            // Binds to the enclosing SupplierListView's ViewModel, not the row's supplier, so
            // every row compares its Key against one shared SelectedSupplierId to decide
            // highlighting.
            itemView.SetBinding(BaseListItemEntityView.SelectedKeyProperty, new Binding(
                "ViewModel.SelectedSupplierId",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SupplierListView))));
            itemView.SetBinding(SupplierListItemView.NameProperty, new Binding(nameof(SupplierEntity.SupplierName)));
            itemView.SetBinding(SupplierListItemView.ContactNameProperty, new Binding(nameof(SupplierEntity.Contact)));
            itemView.SetBinding(SupplierListItemView.PhysicalAddressProperty, new Binding(nameof(SupplierEntity.FormattedPhysicalAddress), BindingMode.OneWay));
            itemView.SetBinding(SupplierListItemView.PhoneNumberProperty, new Binding(nameof(SupplierEntity.PhoneNumber)));

            itemView.Behaviors.Add(new ResizeListItemBehavior
            {
                ResizablePropertyNames = ResizableListItemPropertyNames
            });

            return new ViewCell { View = itemView };
        });
    }
}
