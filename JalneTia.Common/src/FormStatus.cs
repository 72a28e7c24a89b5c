/*
 * Form status as Draft (1) or Approved (2); the default value 0 names no member.
 */
namespace JalneTia
{
	public enum FormStatus
	{
		Draft = 1,
		Approved = 2,
	}
}
