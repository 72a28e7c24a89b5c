namespace JalneTia;

/// <summary>
/// This enum has being created to identify finest possible detail about the Costs (Item level) within Purchase Orders.
/// This  Particular detail (InvoicedStatus) is required for Xero accounting Integration.
/// </summary>
public enum InvoicedStatus
{
	/// <summary>
	/// This should considered as the tax exempted (from sale).
	/// </summary>
	NonBillable = 0,

	/// <summary>
	/// Costs (items) which need to be received either partially or fully are kept with this status.
	/// </summary>
	NotInvoiced = 1,

	/// <summary>
	/// The received cost (item) is fully or partially invoice.
	/// </summary>
	Invoiced = 2
}
