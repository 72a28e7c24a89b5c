namespace JalneTia;

/// <summary>
/// Problem to Solved used when user presses the Back button on creating an entity without providing any information.
/// Currently this is only for Quotes, Invoices and Jobs.
/// </summary>
public enum ProblemToSolve
{
	/// <summary>
	/// Default.
	/// </summary>
	Undefined,

	/// <summary>
	/// Quote.
	/// </summary>
	Quote,

	/// <summary>
	/// Invoice.
	/// </summary>
	Invoice,

	/// <summary>
	/// Job.
	/// </summary>
	Job
}
