/*
 * Supplier invoice list filters with Description display text, from Draft at 0 to All at 3.
 */
namespace JalneTia;

using System.ComponentModel;

public enum SupplierInvoiceListFilter
{
	[Description("Draft")]
	Draft,

	[Description("Approved")]
	Approved,

	[Description("Sent To Accounting Software")]
	SentToAccountingSoftware,

	[Description("All")]
	All
}
