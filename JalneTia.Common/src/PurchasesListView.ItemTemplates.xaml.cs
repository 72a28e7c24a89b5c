/*
 * Builds the row views that the purchases list shows for supplier invoices and for purchase
 * orders, in code. Each builder creates a fresh row on every call. It binds the row's display
 * properties to the item's fields and binds its selected key to the page view model's
 * SelectedEntityId. It then attaches a resize behavior and adds a tap that runs the page's
 * EditPurchaseCommand with the item. The order row binds to this page directly, while the invoice
 * row, built inside a nested class, finds the page as a visual ancestor.
 */
#pragma warning disable
namespace JalneTia;

using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;

using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

using JalneTia;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Abstracts;
using JalneTia.Common.Pages.Common.Controls.Modern.ListViews.ListItemViews.Purchases;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView;
using JalneTia.Common.Views.Common.Controls.Layouts.FilteredListView.Specs;
using JalneTia.Common.Views.Common.Controls.Modern;
using JalneTia.Common.Views.Common.Controls.Modern.ListViews;

public partial class PurchasesListView
{
    /// <summary>
    /// Delegates to the nested template class, which returns a new invoice row each time it is
    /// called.
    /// </summary>
    private object LoadSupplierInvoiceListItemView() => new SupplierInvoiceItemTemplate().LoadDataTemplate();

    /// <summary>
    /// Purchase order row, bound as the purchase order item template of PurchasesListView.xaml
    /// binds it; a tap hands the whole order to EditPurchaseCommand.
    /// </summary>
    private object LoadPurchaseOrderListItemView()
    {
        var itemView = new PurchaseOrderListItemView();
        itemView.SetBinding(BaseListItemEntityView.KeyProperty, new Microsoft.Maui.Controls.Binding("Id"));
        itemView.SetBinding(PurchaseOrderListItemView.PurchaseOrderNumberProperty, new Microsoft.Maui.Controls.Binding("PurchaseOrderNumber"));
        // The source is this page rather than the item, so every row tracks the same view model
        // property.
        itemView.SetBinding(BaseListItemEntityView.SelectedKeyProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SelectedEntityId", source: this));
        // This lookup and the ones below use the page's resource indexer, so IsSentStatus,
        // DecimalStringConverter and PurchaseOrderStatusConverter must exist there when a row is
        // built; the invoice row instead has a fallback.
        itemView.SetBinding(PurchaseOrderListItemView.SentStatusProperty, new Microsoft.Maui.Controls.Binding("IsSentToSupplier", converter: (IValueConverter)Resources["IsSentStatus"]));
        itemView.SetBinding(PurchaseOrderListItemView.SupplierNameProperty, new Microsoft.Maui.Controls.Binding("SupplierName"));
        itemView.SetBinding(PurchaseOrderListItemView.DescriptionProperty, new Microsoft.Maui.Controls.Binding("Description"));
        // If the converter applies the parameter as a composite format, a total of 1234.5 shows as
        // 1,234.50, with group and decimal separators depending on culture.
        itemView.SetBinding(PurchaseOrderListItemView.TotalProperty, new Microsoft.Maui.Controls.Binding("Total", converter: (IValueConverter)Resources["DecimalStringConverter"], converterParameter: "{0:#,##0.00}"));
        itemView.SetBinding(PurchaseOrderListItemView.StatusBadgePropertiesProperty, new Microsoft.Maui.Controls.Binding("Status", converter: (IValueConverter)Resources["PurchaseOrderStatusConverter"]));
        itemView.Behaviors.Add(new ResizeListItemBehavior { ResizablePropertyNames = PurchaseOrderResizableListItemPropertyNames });

        var tapGesture = new TapGestureRecognizer();
        tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Microsoft.Maui.Controls.Binding("EditPurchaseCommand", source: this));
        // The "." path passes the row's whole binding context, so the command receives the order
        // object rather than its Id.
        tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Microsoft.Maui.Controls.Binding("."));
        itemView.GestureRecognizers.Add(tapGesture);
        return itemView;
    }

    private sealed partial class SupplierInvoiceItemTemplate
    {
        internal object LoadDataTemplate()
        {
            var itemView = new SupplierInvoiceListItemView();
            // The nested class has no page instance to use as a source, so these bindings look up
            // the nearest PurchasesListView ancestor, which exists only once the row sits in the
            // page's visual tree.
            var rootViewSource = new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(PurchasesListView));

            itemView.SetBinding(BaseListItemEntityView.KeyProperty, new Microsoft.Maui.Controls.Binding("Id"));
            itemView.SetBinding(BaseListItemEntityView.SelectedKeyProperty, new Microsoft.Maui.Controls.Binding("ViewModel.SelectedEntityId", source: rootViewSource));
            itemView.SetBinding(SupplierInvoiceListItemView.InvoiceNumberProperty, new Microsoft.Maui.Controls.Binding("FullInvoiceNumberFallbackCaption"));
            itemView.SetBinding(SupplierInvoiceListItemView.SupplierNameProperty, new Microsoft.Maui.Controls.Binding("SupplierName"));

            object decimalStringConverter = null;
            // With no current application or no such resource, the page's own converter formats the
            // total, as the purchase order rows' does.
            Application.Current?.Resources.TryGetValue("DecimalStringConverter", out decimalStringConverter);
            decimalStringConverter ??= new DecimalToStringConverter();
            // If the resource found is not an IValueConverter, the cast yields null and the total
            // binds with no converter.
            itemView.SetBinding(SupplierInvoiceListItemView.TotalProperty, new Microsoft.Maui.Controls.Binding("Total", converter: decimalStringConverter as IValueConverter, converterParameter: "{0:#,##0.00}"));

            // The item supplies its badge properties directly, with no status converter, unlike
            // the order row.
            itemView.SetBinding(SupplierInvoiceListItemView.StatusBadgePropertiesProperty, new Microsoft.Maui.Controls.Binding("StatusBadge"));

            // Both row kinds take their resizable property names from static lists on
            // PurchasesListView.
            var resizeBehavior = new ResizeListItemBehavior
            {
                ResizablePropertyNames = PurchasesListView.SupplierInvoiceResizableListItemPropertyNames
            };
            itemView.Behaviors.Add(resizeBehavior);

            var tapGesture = new TapGestureRecognizer();
            // Like the selected key, the command binding resolves only after the ancestor page is
            // found.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Microsoft.Maui.Controls.Binding("EditPurchaseCommand", source: rootViewSource));
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Microsoft.Maui.Controls.Binding("."));
            itemView.GestureRecognizers.Add(tapGesture);

            return itemView;
        }
    }
}
