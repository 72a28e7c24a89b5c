/*
 * Numbers the kinds of record from Invoice = 1 to PurchaseOrder = 10, so the default value 0 names
 * no member.
 */
namespace JalneTia
{
	public enum EntityType
	{
		Invoice = 1,
		Quote = 2,
		ConnectInvite = 3,
		JobServiceReport = 4,
		Appointment = 5,
		ScheduleItem = 6,
		Job = 7,
		Form = 8,
		Bill = 9,
		PurchaseOrder = 10,
	}
}
