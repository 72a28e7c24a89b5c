using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Xaml;
using System.Linq.Expressions;
using static JalneTia.ConnectionNotificationController;

namespace JalneTia;

public partial class PurchasesListView : MauiView<PurchasesListViewModel>
{
    /// <summary>
    /// Order of these names sets the field order shown in each purchase order row.
    /// </summary>
    public static readonly string[] PurchaseOrderResizableListItemPropertyNames =
    [
        nameof(PurchaseOrder.PurchaseOrderNumber),
        nameof(PurchaseOrder.SupplierName),
        nameof(PurchaseOrder.Description),
        nameof(PurchaseOrder.IsSentToSupplier),
        nameof(PurchaseOrder.Total),
    ];

    /// <summary>
    /// Names come from PurchaseOrderResizableListItem members via nameof, so renaming those
    /// properties updates this list at compile time.
    /// </summary>
    public static readonly string[] SupplierInvoiceResizableListItemPropertyNames =
    [
        nameof(PurchaseOrderResizableListItem.InvoiceNumberFallbackCaption),
        nameof(PurchaseOrderResizableListItem.SupplierName),
        nameof(PurchaseOrderResizableListItem.Total),
    ];
}
