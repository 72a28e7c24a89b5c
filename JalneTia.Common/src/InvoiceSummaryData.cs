/*
 * Holds three integer totals, draft, unpaid and overdue, and has no logic.
 */
namespace JalneTia
{
	public class InvoiceSummaryData
	{
		public int DraftTotal { get; set; }
		public int UnpaidTotal { get; set; }
		public int OverdueTotal { get; set; }
	}
}
