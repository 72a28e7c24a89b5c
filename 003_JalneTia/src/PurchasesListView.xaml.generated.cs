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
    private sealed partial class SupplierInvoiceItemTemplate
    {
        /// <summary>
        /// Builds a fresh row view on every call, so each row gets its own behavior and tap
        /// recognizer instead of sharing instances between rows.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var itemView = new SupplierInvoiceListItemView();
            var rootViewSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(PurchasesListView));

            itemView.SetBinding(BaseListItemEntityView.KeyProperty, new Binding("Id"));
            // Binds to the enclosing PurchasesListView rather than the row's item, so every row
            // reads the same selected id to compare against its own key.
            itemView.SetBinding(BaseListItemEntityView.SelectedKeyProperty, new Binding("ViewModel.SelectedEntityId", source: rootViewSource));
            itemView.SetBinding(SupplierInvoiceListItemView.InvoiceNumberProperty, new Binding("FullInvoiceNumberFallbackCaption"));
            itemView.SetBinding(SupplierInvoiceListItemView.SupplierNameProperty, new Binding("SupplierName"));

            object decimalStringConverter = null;
            // With no current application or no such resource, the converter stays null and the
            // total binds without formatting.
            Application.Current?.Resources.TryGetValue("DecimalStringConverter", out decimalStringConverter);
            // The format uses thousands separators and two decimals, so 1234.5 is shown as
            // 1,234.50.
            itemView.SetBinding(SupplierInvoiceListItemView.TotalProperty, new Binding("Total", converter: decimalStringConverter as IValueConverter, converterParameter: "{0:#,##0.00}"));

            itemView.SetBinding(SupplierInvoiceListItemView.StatusBadgePropertiesProperty, new Binding("StatusBadge"));

            var resizeBehavior = new ResizeListItemBehavior
            {
                ResizablePropertyNames = PurchasesListView.SupplierInvoiceResizableListItemPropertyNames
            };
            itemView.Behaviors.Add(resizeBehavior);

            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("EditPurchaseCommand", source: rootViewSource));
            // "." passes the whole row item, not just its id, to the edit command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            itemView.GestureRecognizers.Add(tapGesture);

            return itemView;
        }
    }
}
