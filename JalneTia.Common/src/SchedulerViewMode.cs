/*
 * Scheduler view modes Day, Week and Inbox, numbered 0 to 2.
 */
namespace JalneTia;

public enum SchedulerViewMode
{
	Day,
	Week,
	Inbox
}
