/*
 * Lists the follow-up actions for an entity: copy it into an invoice, job or quote, or schedule an
 * appointment.
 */
namespace JalneTia
{
	public enum EntityRelatedActions
	{
		CopyToInvoice,
		CopyToJob,
		CopyToQuote,
		ScheduleAppointment,
	}
}
