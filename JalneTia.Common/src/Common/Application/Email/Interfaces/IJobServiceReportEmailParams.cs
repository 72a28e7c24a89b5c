namespace JalneTia.Common.Application.Email.Interfaces;

/// <summary>
/// The report id is carried here because SendJobServiceReportAsync takes no separate id argument.
/// </summary>
public interface IJobServiceReportEmailParams : IEmailParams
{
	/// <summary>
	/// Gets the identifier of the job service report from which to send the email.
	/// </summary>
	Guid JobServiceReportId { get; }

	/// <summary>
	/// Gets the name of the staff member sending the email.
	/// </summary>
	string UserName { get; }

	/// <summary>
	/// Gets the email address of the staff member sending the email.
	/// </summary>
	string UserEmail { get; }
}
