/*
 * Purchase order list filters with Description text, from Draft at 0 to All at 3.
 */
namespace JalneTia;

using System.ComponentModel;

public enum PurchaseOrderListFilter
{
	[Description("Draft")]
	Draft,

	[Description("Unbilled")]
	Unbilled,

	[Description("Billed")]
	Billed,

	[Description("All")]
	All
}
