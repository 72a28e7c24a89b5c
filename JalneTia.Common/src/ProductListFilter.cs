/*
 * Product list filters with Description display text, numbered 0 to 2.
 */
namespace JalneTia
{
	using System.ComponentModel;

	public enum ProductListFilter
	{
		[Description("Active")]
		Active,

		[Description("Archived")]
		Archived,

		[Description("All")]
		All
	}
}
