/*
 * Integer codes for an invoice's status: draft, approved or cancelled.
 */
namespace JalneTia
{
	public class InvoiceStatus
	{
		public const int Draft = 1;
		public const int Approved = 2;
		public const int Cancelled = 3;
	}
}
