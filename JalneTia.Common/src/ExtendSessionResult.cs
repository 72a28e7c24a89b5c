/*
 * Outcome of extending a session, with an expired session reported apart from other failures.
 */
namespace JalneTia
{
	public enum ExtendSessionResult
	{
		Success,
		Failed,
		Actioned,
		FailedSessionExpired
	}
}
