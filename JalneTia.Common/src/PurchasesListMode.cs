namespace JalneTia;

/// <summary>
/// Enumeration representing the mode of a purchases list.
/// </summary>
public enum PurchasesListMode
{
	/// <summary>
	/// List contains purchase orders.
	/// </summary>
	PurchaseOrders,

	/// <summary>
	/// List contains supplier invoices.
	/// </summary>
	SupplierInvoices
}
