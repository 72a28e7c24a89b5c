/*
 * Report statuses numbered 1 to 5, so the default value 0 matches no member.
 */
namespace JalneTia;

public enum JobServiceReportStatus
{
	Draft = 1,
	AwaitingAcceptance = 2,
	Accepted = 3,
	Declined = 4,
	Cancelled = 5
}
