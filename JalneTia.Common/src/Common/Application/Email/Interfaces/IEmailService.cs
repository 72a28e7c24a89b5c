namespace JalneTia.Common.Application.Email.Interfaces;

using Models;

/// <summary>
/// Every send method returns an EmailResult, so callers check that result rather than a bare flag.
/// Invoice, estimate, purchase order, job, financial report and job sheet sends take the entity id
/// as a separate argument. Form and job service report sends take no id argument: their ids travel
/// inside IFormEmailParams and IJobServiceReportEmailParams, so those must be filled before
/// calling. SendEmailAsync takes no entity id at all. CanSendCustomEmail is a synchronous property,
/// and GetCanSendCustomEmailAsync answers the same question asynchronously.
/// </summary>
public interface IEmailService
{
	/// <summary>
	/// Gets a <see cref="bool"/> value indicating whether the mobile can send a custom email.
	/// </summary>
	/// <returns><see langword="true"/>, if it can; otherwise, <see langword="false"/>.</returns>
	bool CanSendCustomEmail { get; }

	/// <summary>
	/// Asynchronously checks if the application can send a custom email such as a job financial report via the mobile phone email.
	/// </summary>
	/// <returns><see langword="true"/>, if it could; otherwise, <see langword="false"/>.</returns>
	Task<bool> GetCanSendCustomEmailAsync();

	/// <summary>
	/// An asynchronous helper method for sending invoice email
	/// </summary>
	/// <param name="invoiceId">The invoice id to send</param>
	/// <param name="emailParams">The invoice email data to send</param>
	/// <returns>The result from sending the email</returns>
	Task<EmailResult> SendInvoiceAsync(Guid invoiceId, IEmailParams emailParams);

	/// <summary>
	/// An asynchronous helper method for sending quote email
	/// </summary>
	/// <param name="estimateId">The estimate id to send</param>
	/// <param name="emailParams">The estimate email data to send</param>
	/// <returns>The result from sending the email</returns>
	Task<EmailResult> SendEstimateAsync(Guid estimateId, IEmailParams emailParams);

	/// <summary>
	/// An asynchronous helper method for sending form email.
	/// </summary>
	/// <param name="emailParams">The form email data to send.</param>
	/// <returns>The result from sending an email.</returns>
	Task<EmailResult> SendFormAsync(IFormEmailParams emailParams);

	/// <summary>
	/// An asynchronous helper method for sending a purchase order email.
	/// </summary>
	/// <param name="purchaseOrderId">The id of a purchase order to be sent.</param>
	/// <param name="emailParams">Email parameters to use when sending.</param>
	/// <returns>The result of email sending operation.</returns>
	Task<EmailResult> SendPurchaseOrderAsync(Guid purchaseOrderId, IEmailParams emailParams);

	/// <summary>
	/// Asynchronously sends a job service report email to the given email address.
	/// </summary>
	/// <param name="emailParams">The parameters for the email to be sent.</param>
	/// <returns>An <see cref="EmailResult"/> indicating the success or failure of the requested action.</returns>
	Task<EmailResult> SendJobServiceReportAsync(IJobServiceReportEmailParams emailParams);

	/// <summary>
	/// An asynchronous method for sending an email using given parameters (email are generated and mange by app).
	/// </summary>
	/// <param name="emailParams">A combination of parameters defining the email to be sent.</param>
	/// <returns>The result of email sending operation.</returns>
	Task<EmailResult> SendEmailAsync(IEmailParams emailParams);

	/// <summary>
	/// An asynchronous method for sending a job email using given parameters.
	/// </summary>
	/// <param name="jobId">The identifier of the job.</param>
	/// <param name="emailParams">A combination of parameters defining the email to be sent.</param>
	/// <returns>The result of email sending operation.</returns>
	Task<EmailResult> SendJobEmailAsync(Guid jobId, IEmailParams emailParams);

	/// <summary>
	/// An asynchronous method for sending a job's financial report email using given parameters.
	/// </summary>
	/// <param name="jobId">The identifier of the job.</param>
	/// <param name="emailParams">A combination of parameters defining the email to be sent.</param>
	/// <returns>The result of email sending operation.</returns>
	Task<EmailResult> SendJobFinancialReportAsync(Guid jobId, IEmailParams emailParams);

	/// <summary>
	/// An asynchronous method for sending a job sheet report email using given parameters.
	/// </summary>
	/// <param name="jobId">The identifier of the job.</param>
	/// <param name="emailParams">A combination of parameters defining the email to be sent.</param>
	/// <returns>The result of email sending operation.</returns>
	Task<EmailResult> SendJobsheetReportAsync(Guid jobId, IEmailParams emailParams);
}
