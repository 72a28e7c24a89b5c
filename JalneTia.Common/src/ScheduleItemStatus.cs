/*
 * Schedule item statuses numbered 1 to 4; the default value 0 matches no member.
 */
namespace JalneTia;

public enum ScheduleItemStatus
{
	Accepted = 1,
	Unconfirmed = 2,
	Declined = 3,
	Cancelled = 4
}
