/*
 * Keys for first-create and action-button coach-mark moments.
 */
namespace JalneTia
{
	public enum UserCoachmarkKeys
	{
		FirstNewJob,
		FirstNewQuote,
		FirstNewInvoice,
		FirstNewCustomer,
		JobFabButton,
		QuoteFabButton,
		InvoiceFabButton,
		EnquiryActionsButton
	}
}
