namespace JalneTia;

/// <summary>
/// The state of copy operation. Shows if the supplier invoice has been or can be copied to the costs of its job.
/// </summary>
public enum SupplierInvoiceCopiedToCostsState
{
	/// <summary>
	/// No route defined for creating a new supplier invoice.
	/// </summary>
	/// <remarks>This state doesn't match any status indicator and used to create a new entity.</remarks>
	NoState,

	/// <summary>
	/// There is no any item copied to job and it's not possible.
	/// </summary>
	/// <remarks>A supplier invoice can't be copied to a job which the supplier invoice assigned to if there is no any item.</remarks>
	NotCopied,

	/// <summary>
	/// A part of invoice items copied to job can be used.
	/// </summary>
	PartiallyCopied,

	/// <summary>
	/// A supplier invoice can be copied to job fully.
	/// </summary>
	FullyCopied
}
