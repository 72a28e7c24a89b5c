/*
 * Holds two static arrays of property names, one for purchase order entities and one for supplier
 * invoice entities, each built with nameof.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls.Xaml;
using System.Linq.Expressions;

namespace JalneTia;

public partial class PurchasesListView : MauiView<PurchasesListViewModel>
{
    /// <summary>
    /// nameof makes each entry fail to compile if the property is renamed or removed.
    /// </summary>
    public static readonly string[] PurchaseOrderResizableListItemPropertyNames =
    [
        nameof(PurchaseOrderEntity.PurchaseOrderNumber),
        nameof(PurchaseOrderEntity.SupplierName),
        nameof(PurchaseOrderEntity.Description),
        nameof(PurchaseOrderEntity.IsSentToSupplier),
        nameof(PurchaseOrderEntity.Total),
    ];

    /// <summary>
    /// Readonly stops reassigning the field, but the array's elements can still be changed.
    /// </summary>
    public static readonly string[] SupplierInvoiceResizableListItemPropertyNames =
    [
        nameof(SupplierInvoiceEntity.InvoiceNumberFallbackCaption),
        nameof(SupplierInvoiceEntity.SupplierName),
        nameof(SupplierInvoiceEntity.Total),
    ];
}
