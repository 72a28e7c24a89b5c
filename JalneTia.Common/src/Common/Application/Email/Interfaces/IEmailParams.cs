namespace JalneTia.Common.Application.Email.Interfaces;

/// <summary>
/// All members are getters only, so a send reads these values but cannot change them through this
/// contract.
/// </summary>
public interface IEmailParams
{
	string From { get; }

	string To { get; }

	/// <summary>
	/// Offers choices for the To field as string keys mapped to string values.
	/// </summary>
	Dictionary<string, string> ToOptions { get; }

	string CC { get; }

	string BCC { get; }

	string Subject { get; }

	string Message { get; }

	FastObservableCollection<AttachmentParams> Attachments { get; }

	bool MarkAsSent { get; }

	bool EmailSenderACopy { get; }

	/// <summary>
	/// Gets a <see cref="bool"/> value indicating whether the payment CC button should be displayed on the email preview page.
	/// </summary>
	bool ShowPaymentCCButtonOnEmail { get; }
}
