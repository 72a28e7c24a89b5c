namespace JalneTia;

/// <summary>
/// Values are implicit, so inserting a member renumbers every member after it.
/// </summary>
public enum MessageBoxButtons
{
	OKCancel,
	YesNo,

	/// <summary>
	/// CantSeeSetting, No not right now
	/// </summary>
	CancelSetting,
	ContinueCancel,
	ApproveCancel,
	EmailInvoiceNoThanks
}
