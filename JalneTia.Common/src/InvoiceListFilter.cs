/*
 * Invoice list filters with Description display text; values run from Draft at 0 to All at 6 in
 * declaration order.
 */
namespace JalneTia;

using System.ComponentModel;

public enum InvoiceListFilter
{
	[Description("Draft")]
	Draft,

	[Description("Unpaid")]
	Unpaid,

	[Description("Paid")]
	Paid,

	[Description("Overdue")]
	Overdue,

	[Description("Send to accounting")]
	SendToAccounting,

	[Description("Cancelled")]
	Cancelled,

	[Description("All")]
	All
}
