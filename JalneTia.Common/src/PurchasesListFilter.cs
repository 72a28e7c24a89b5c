namespace JalneTia;

/// <summary>
/// Enumeration representing filter criteria for purchases list.
/// </summary>
public enum PurchasesListFilter
{
	/// <summary>
	/// Non-approved purchase orders.
	/// </summary>
	DraftPurchaseOrders = 1,

	/// <summary>
	/// All purchase orders.
	/// </summary>
	AllPurchaseOrders = 2,

	/// <summary>
	/// Draft supplier invoices.
	/// </summary>
	DraftSupplierInvoices = 3,

	/// <summary>
	/// All supplier invoices.
	/// </summary>
	AllSupplierInvoices = 4
}
