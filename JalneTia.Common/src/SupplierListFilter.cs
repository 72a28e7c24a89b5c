/*
 * Supplier list filters with Description text: Active is 0 and Archived is 1.
 */
namespace JalneTia;

using System.ComponentModel;

public enum SupplierListFilter
{
	[Description("Active")]
	Active,

	[Description("Archived")]
	Archived
}
