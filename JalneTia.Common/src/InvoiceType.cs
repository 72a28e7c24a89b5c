namespace JalneTia;

/// <summary>
/// Enumeration corresponding to physical table of Invoice Type.
/// </summary>
public enum InvoiceType
{
	/// <summary>
	/// User is creating invoice for the entire quote.
	/// </summary>
	EntireQuote = 1,

	/// <summary>
	/// User selects multiple line items from the Quote to create an invoice.
	/// </summary>
	LineItemSelection = 2,

	/// <summary>
	/// User create an invoice for a percentage value of the Quote.
	/// </summary>
	Percentage = 3,

	/// <summary>
	/// User creates an invoice for a fix amount of the Quote.
	/// </summary>
	FixAmount = 4,

	/// <summary>
	/// A remaining amount of invoice to be billed for the amount or percentage of invoice.
	/// </summary>
	RemainingAmount = 5,

	/// <summary>
	/// User creates an invoice with no Quote
	/// </summary>
	Misc = 6,

	/// <summary>
	/// User has created an invoice from job
	/// </summary>
	TimeAndMaterials = 7,

	/// <summary>
	/// This member continues the explicit numbering above. Keep every number fixed, since the type
	/// maps to a table.
	/// </summary>
	Copy = 8,

	Template = 9,

	/// <summary>
	/// A new member should take the next unused number, 11, rather than reuse an earlier one.
	/// </summary>
	Recurring = 10,
}
