/*
 * Choices for filtering the estimate list by status, or All, implicitly numbered 0 to 4.
 */
namespace JalneTia
{
	public enum EstimateListFilter
	{
		Draft,
		AwaitingAcceptance,
		Accepted,
		Cancelled,
		All,
	}
}
